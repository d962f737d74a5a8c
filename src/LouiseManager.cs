/*
 * Spawns the level's Louise model and makes parts of it blink out and back in on two countdown
 * timers. This only runs while the game is in PLAY and the Louise modifier at index 2 is
 * NoAppearance. Awake builds the model and caches four nested parts by name. Update counts
 * visibilityTime down, hides the parts and counts invisibilityTime down, then shows them again and
 * draws fresh random durations. The playSound flag alternates so the disappear and appear clips
 * each play once per cycle.
 */
using UnityEngine;

public class LouiseManager : MonoBehaviour
{
    public Transform louiseSpawnPoint;
    public GameObject[] louiseArray;
    public AudioClip soundAppear;
    public AudioClip soundDisappear;
    /// <summary>
    /// Seconds left before the next hide. The first cycle uses 12 s for both timers, and later
    /// cycles draw random values in Update.
    /// </summary>
    float visibilityTime = 12.0f;
    float invisibilityTime = 12.0f;
    System.Random randomGenerator = new System.Random();
    public GameObject louise, louiseBase, louiseArm, louiseObject, louiseBody;
    AudioSource audioSource;
    /// <summary>
    /// Set after the disappear clip plays and cleared when the appear clip plays, so a clip is not
    /// restarted on each frame of the hidden phase.
    /// </summary>
    bool playSound;

    void Awake()
    {
        louise = Instantiate(louiseArray[CommonValues.GameLevel], louiseSpawnPoint.position,
            louiseArray[CommonValues.GameLevel].transform.rotation, gameObject.transform);
        louise.name = "Louise";
        // The prefab must contain the path LouiseBase/LouiseArm/LouiseObject/Louise. If a step is
        // missing, Find returns null and reading gameObject throws.
        louiseBase = louise.transform.Find("LouiseBase").gameObject;
        louiseArm = louiseBase.transform.Find("LouiseArm").gameObject;
        louiseObject = louiseArm.transform.Find("LouiseObject").gameObject;
        louiseBody = louiseObject.transform.Find("Louise").gameObject;
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (CommonValues.getGameState() == CommonValues.State.PLAY)
        {
            if (CommonValues.iLouiseModStateArray[2] == CommonValues.LouiseModState.NoAppearance)
            {
                visibilityTime -= Time.deltaTime;
                // Once visibilityTime reaches zero it is not reset until the hidden phase ends, so
                // this block runs every frame while Louise is hidden.
                if (visibilityTime <= 0)
                {
                    if ((!audioSource.isPlaying) && !playSound)
                    {
                        playSound = true;
                        audioSource.Stop();
                        audioSource.clip = soundDisappear;
                        audioSource.volume = 0.25f;
                        audioSource.Play();
                    }
                    // Which renderers toggle depends on the level: all four parts on level 0, only
                    // LouiseObject on level 3, and LouiseObject and the body on any other level.
                    if (CommonValues.GameLevel == 0)
                    {
                        louiseBase.GetComponent<MeshRenderer>().enabled = false;
                        louiseArm.GetComponent<MeshRenderer>().enabled = false;
                        louiseObject.GetComponent<MeshRenderer>().enabled = false;
                        louiseBody.GetComponent<MeshRenderer>().enabled = false;
                    }
                    else if(CommonValues.GameLevel == 3)
                    {
                        louiseObject.GetComponent<MeshRenderer>().enabled = false;
                    }
                    else
                    {
                        louiseObject.GetComponent<MeshRenderer>().enabled = false;
                        louiseBody.GetComponent<MeshRenderer>().enabled = false;
                    }
                    invisibilityTime -= Time.deltaTime;
                    if (invisibilityTime <= 0)
                    {
                        if ((!audioSource.isPlaying) && playSound)
                        {
                            playSound = false;
                            audioSource.Stop();
                            audioSource.clip = soundAppear;
                            audioSource.volume = 0.25f;
                            audioSource.Play();
                        }
                        if (CommonValues.GameLevel == 0)
                        {
                            louiseBase.GetComponent<MeshRenderer>().enabled = true;
                            louiseArm.GetComponent<MeshRenderer>().enabled = true;
                            louiseObject.GetComponent<MeshRenderer>().enabled = true;
                            louiseBody.GetComponent<MeshRenderer>().enabled = true;
                        }
                        else if(CommonValues.GameLevel == 3)
                        {
                            louiseObject.GetComponent<MeshRenderer>().enabled = true;
                        }
                        else
                        {
                            louiseObject.GetComponent<MeshRenderer>().enabled = true;
                            louiseBody.GetComponent<MeshRenderer>().enabled = true;
                        }
                        float[] visibleTimeArray = new float[3];
                        float[] invisibleTimeArray = new float[3];
                        visibleTimeArray[0] = 6.0f;
                        visibleTimeArray[1] = 12.0f;
                        visibleTimeArray[2] = 18.0f;
                        invisibleTimeArray[0] = 3.0f;
                        invisibleTimeArray[1] = 6.0f;
                        invisibleTimeArray[2] = 9.0f;
                        // The upper bound of Random.Next is exclusive, so each index is 0, 1 or 2.
                        // For example, indices 2 and 0 give 18 s visible, then 3 s hidden.
                        int visibleTimeIndex = randomGenerator.Next(0, visibleTimeArray.Length);
                        int invisibleTimeIndex = randomGenerator.Next(0, invisibleTimeArray.Length);
                        visibilityTime = visibleTimeArray[visibleTimeIndex];
                        invisibilityTime = invisibleTimeArray[invisibleTimeIndex];
                    }
                }
            }
        }
    }
}
