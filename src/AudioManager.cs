/*
 * Keeps one persistent set of audio sources alive across scene loads and lets scene controllers
 * start, stop and query clips on them by slot index. Scenes call playAudio for music and loops,
 * and the short named methods for fixed interface sounds on slots 1 and 3.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip[] GameMenuMusic;
    public AudioClip[] GameMusic;
    public AudioClip[] GameAmbience;
    /// <summary>
    /// The shown callers use slot 0 for menu music, 1 for info-mask sounds, 2 for the garage
    /// ambience loop and 3 for effects.
    /// </summary>
    public AudioSource[] AudioSourceArray;
    public AudioClip GameInfoApear;
    public AudioClip GameInfoDisapear;

    public AudioClip LightsOn;
    public AudioClip GaragePurchase;
    public AudioClip GarageEnvironment;
    public AudioClip Firework;
    public AudioClip Whistle;

    /*=============== private functions ===============*/

    void Awake()
    {
        // The static flag outlives scene loads, so the first instance is kept with
        // DontDestroyOnLoad and any copy placed in a later scene destroys itself.
        if (!CommonValues.bCreateAudioManagerOnce) {
            CommonValues.bCreateAudioManagerOnce = true;
            DontDestroyOnLoad (this.transform.gameObject);
        } else {
            Destroy(this.transform.gameObject);
        }
    }

    /*=============== public functions ===============*/

    public void playAudio(int source, AudioClip audio, float volume, bool loop)
    {
        // A source that is still playing is left untouched, so switching its clip needs stopAudio
        // first; while music is deactivated nothing starts.
        if (!CommonValues.bMusicDeactive && (!AudioSourceArray[source].isPlaying)) {
            AudioSourceArray [source].clip = audio;
            AudioSourceArray [source].volume = volume;
            AudioSourceArray [source].loop = loop;
            AudioSourceArray [source].Play ();
        }
    }

    public void stopAudio(int source)
    {
        if (AudioSourceArray [source].isPlaying) {
            AudioSourceArray [source].loop = false;
            AudioSourceArray [source].Stop ();
        }
    }

    public bool isPlayingAudio(int source, string name)
    {
        if (AudioSourceArray [source].clip.name == name && AudioSourceArray [source].isPlaying) {
            return true;
        }
        return false;
    }

    public void playMaskDisapear()
    {
        // These one-shot helpers skip the music-deactivated check and keep the slot's current loop
        // setting, and the slot 1 ones also its volume.
        this.AudioSourceArray [1].clip = this.GameInfoDisapear;
        this.AudioSourceArray [1].Play ();
    }

    public void playGameInfoApear()
    {
        this.AudioSourceArray [1].clip = this.GameInfoApear;
        this.AudioSourceArray [1].Play ();
    }

    public void playSpinningWheelStop()
    {
        this.AudioSourceArray [1].clip = this.GameInfoDisapear;
        this.AudioSourceArray [1].Play ();
    }

    public void playLightsOn()
    {
        AudioSourceArray [3].clip = LightsOn;
        AudioSourceArray [3].volume = 1f;
        AudioSourceArray [3].Play ();
    }

    public void playGaragePurchase()
    {
        AudioSourceArray [3].clip = GaragePurchase;
        AudioSourceArray [3].volume = 0.75f;
        AudioSourceArray [3].Play ();
    }
}
