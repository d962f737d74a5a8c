/*
 * Spawns the level's Louise model and, during play with mod slot 2 set to NoAppearance, makes part
 * of it vanish and return on a timer. The visibility timer counts down first. Once it reaches
 * zero, the model is hidden on every frame while the invisibility timer counts down, and then it
 * is shown again with new random durations. A disappear sound and an appear sound mark each
 * change, and the playSound flag keeps the two paired.
 */
using UnityEngine;

public class ArcadeLouiseManager : MonoBehaviour
{
    public Transform louiseSpawnPoint;
    public GameObject[] louiseArray;

    public AudioClip soundAppear;
    public AudioClip soundDisappear;

    /// <summary>
    /// Both start at 12 s, so the first hide comes 12 s into play and lasts 12 s.
    /// </summary>
    private float visibilityTime = 12.0f;
    private float invisibilityTime = 12.0f;

    private System.Random randomGenerator = new System.Random();

    public GameObject louise;
    public GameObject louiseBase;
    public GameObject louiseArm;
    public GameObject louiseObject;
    public GameObject louiseBody;

    private AudioSource audioSource;
    private bool playSound;

    void Awake()
    {
        louise = Instantiate(louiseArray[CommonValues.GameLevel], louiseSpawnPoint.position, louiseArray[CommonValues.GameLevel].transform.rotation, this.gameObject.transform);
        louise.name = "Louise";

        // The base, arm, object and body are found by name beneath the spawned Louise.
        louiseBase = louise.transform.Find("LouiseBase").gameObject;
        louiseArm = louiseBase.transform.Find("LouiseArm").gameObject;
        louiseObject = louiseArm.transform.Find("LouiseObject").gameObject;
        // The body is the child named Louise under LouiseObject, separate from the spawned root
        // that is also named Louise.
        louiseBody = louiseObject.transform.Find("Louise").gameObject;

        audioSource = this.GetComponent<AudioSource>();
    }

    void Update()
    {
        if (CommonValues.getGameState() == CommonValues.State.PLAY)
        {
            if (CommonValues.iLouiseModStateArray[2] == CommonValues.LouiseModState.NoAppearance)
            {
                visibilityTime -= Time.deltaTime;

                if (visibilityTime <= 0.0f)
                {
                    // If a clip is still playing, the disappear sound is tried again on later
                    // frames, because this branch runs every frame while visibilityTime stays at
                    // or below zero; playSound keeps it from playing twice.
                    if (!audioSource.isPlaying && !playSound)
                    {
                        playSound = true;

                        audioSource.Stop();
                        audioSource.clip = soundDisappear;
                        audioSource.volume = 0.25f;
                        audioSource.Play();
                    }

                    // Level 0 hides all four parts, level 3 only the object, and other levels the
                    // object and the body.
                    if (CommonValues.GameLevel == 0)
                    {
                        louiseBase.GetComponent<MeshRenderer>().enabled = false;
                        louiseArm.GetComponent<MeshRenderer>().enabled = false;
                        louiseObject.GetComponent<MeshRenderer>().enabled = false;
                        louiseBody.GetComponent<MeshRenderer>().enabled = false;
                    }
                    else if (CommonValues.GameLevel == 3)
                    {
                        louiseObject.GetComponent<MeshRenderer>().enabled = false;
                    }
                    else
                    {
                        louiseObject.GetComponent<MeshRenderer>().enabled = false;
                        louiseBody.GetComponent<MeshRenderer>().enabled = false;
                    }

                    invisibilityTime -= Time.deltaTime;

                    if (invisibilityTime <= 0.0f)
                    {
                        // The appear sound only plays if the disappear sound did, because it needs
                        // playSound to be set.
                        if (!audioSource.isPlaying && playSound)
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
                        else if (CommonValues.GameLevel == 3)
                        {
                            louiseObject.GetComponent<MeshRenderer>().enabled = true;
                        }
                        else
                        {
                            louiseObject.GetComponent<MeshRenderer>().enabled = true;
                            louiseBody.GetComponent<MeshRenderer>().enabled = true;
                        }

                        // Next(0, 3) returns 0, 1 or 2; picking 1 and then 0 gives 12 s visible
                        // followed by 3 s hidden. The reset makes visibilityTime positive again,
                        // which ends the hidden phase.
                        float[] arrTimeVisible = new float[] { 6.0f, 12.0f, 18.0f };
                        float[] arrTimeInvisible = new float[] { 3.0f, 6.0f, 9.0f };

                        int iTimeVisible = randomGenerator.Next(0, arrTimeVisible.Length);
                        int iTimeInvisible = randomGenerator.Next(0, arrTimeInvisible.Length);

                        visibilityTime = arrTimeVisible[iTimeVisible];
                        invisibilityTime = arrTimeInvisible[iTimeInvisible];
                    }
                }
            }
        }
    }
}
