/*
 * On the host only, spawns the level's Louise prefab across the network once. It then cycles
 * Louise between visible and hidden while the game is in PLAY and the mod state at index 2 is
 * NoAppearance. The visible countdown runs first; when it ends, the disappear sound plays, the
 * renderers switch off and the hidden countdown runs. When that ends, the appear sound plays, the
 * renderers come back and both countdowns are reset to random lengths.
 */
using System;
using Unity.Netcode;
using UnityEngine;

public class WorldLouiseManager : NetworkBehaviour
{
    public Transform louiseSpawnPoint;
    public GameObject[] louiseArray;
    public AudioClip soundAppear;
    public AudioClip soundDisappear;

    /// <summary>
    /// Filled in the first host Update by walking the child path LouiseBase, LouiseArm,
    /// LouiseObject, Louise; each lookup needs those exact names.
    /// </summary>
    public GameObject louise;
    public GameObject louiseBase;
    public GameObject louiseArm;
    public GameObject louiseObject;
    public GameObject louiseBody;

    private AudioSource audioSource;
    /// <summary>
    /// True between the disappear sound and the appear sound, so each sound plays once per cycle.
    /// </summary>
    private bool playSound;

    /// <summary>
    /// The first cycle uses 12 seconds for each phase; later cycles draw their lengths from the
    /// tables below.
    /// </summary>
    private float visibilityTime = 12;
    private float invisibilityTime = 12;
    System.Random randomGenerator = new System.Random();

    private NetcodeManager netcodeManager;
    private bool createOnce;

    private void Awake()
    {
        netcodeManager = GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();
    }
    
    private void Update()
    {
        // createOnce makes sure the prefab is created and spawned once; Spawn(true) marks it to be
        // destroyed along with the scene.
        if (IsHost && !createOnce)
        {
            createOnce = true;

            louise = Instantiate(louiseArray[CommonValues.GameLevel], louiseSpawnPoint.position, louiseArray[CommonValues.GameLevel].transform.rotation);
            louise.name = "Louise";
            louiseBase = louise.transform.Find("LouiseBase").gameObject;
            louiseArm = louiseBase.transform.Find("LouiseArm").gameObject;
            louiseObject = louiseArm.transform.Find("LouiseObject").gameObject;
            louiseBody = louiseObject.transform.Find("Louise").gameObject;

            audioSource = GetComponent<AudioSource>();

            louise.GetComponent<NetworkObject>().Spawn(true);
        }

        if (IsHost && CommonValues.getGameState() == CommonValues.State.PLAY && CommonValues.iLouiseModStateArray[2] == CommonValues.LouiseModState.NoAppearance)
        {
            visibilityTime -= Time.deltaTime;

            if (visibilityTime <= 0)
            {
                // Needs the source to be idle; if another clip is still playing, the check is
                // retried in later frames until that clip ends.
                if (!audioSource.isPlaying && !playSound)
                {
                    playSound = true;
                    audioSource.Stop();
                    audioSource.clip = soundDisappear;
                    audioSource.volume = 0.25f;
                    audioSource.Play();
                }

                // Level 0 hides all four parts, level 3 only the object and other levels the
                // object and body; the same split is used when showing them again. These lines run
                // every frame of the hidden phase.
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

                // The hidden countdown starts only once the visible one has reached zero;
                // visibilityTime stays at or below zero until both are reset.
                invisibilityTime -= Time.deltaTime;

                if (invisibilityTime <= 0)
                {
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
                    else if (CommonValues.GameLevel == 3)  //Wiese 3 -> keine Cloaking
                    {
                        louiseObject.GetComponent<MeshRenderer>().enabled = true;
                    }
                    else
                    {
                        louiseObject.GetComponent<MeshRenderer>().enabled = true;
                        louiseBody.GetComponent<MeshRenderer>().enabled = true;
                    }

                    float[] fArrayVisibilityTime = {6, 12, 18};
                    float[] fArrayInvisibilityTime = {3, 6, 9};
                    // Next(0, 3) returns 0, 1 or 2, so visible time is 6, 12 or 18 seconds and
                    // hidden time is 3, 6 or 9, each drawn on its own. Example: indexes 2 and 0
                    // give 18 seconds visible, then 3 seconds hidden.
                    int iVisibilityTimeIndex = randomGenerator.Next(0, fArrayVisibilityTime.Length);
                    int iInvisibilityTimeIndex = randomGenerator.Next(0, fArrayInvisibilityTime.Length);
                    visibilityTime = fArrayVisibilityTime[iVisibilityTimeIndex];
                    invisibilityTime = fArrayInvisibilityTime[iInvisibilityTimeIndex];
                }
            }
        }
    }
}
