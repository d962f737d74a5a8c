/*
 * Holds the round-selection screen's three behaviours. CanvasRoundsController shows or skips a
 * bilingual info canvas keyed on index 4 of CommonValues.bSceneInfoArray, starts the menu track if
 * it is not already playing, and dismisses the canvas on any player's button 0. The two button
 * scripts act only after that dismissal and while no popup is open. BackRoundsButton reloads
 * CommonValues.sLastScene, and OkRoundsButton sets up a new match and loads the scene at index 10
 * of sSceneArray.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackRoundsButton : MonoBehaviour
{
    public void ClickButton()
    {
        if (CommonValues.bSceneInfoArray[4] && !CommonValues.bPopUpActive)
        {
            SceneManager.LoadScene(CommonValues.sLastScene);
        }
    }
}

public class CanvasRoundsController : MonoBehaviour
{
    public GameObject[] canvasObjectArray;

    AudioManager audioManager;

    Color colorUnselected = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    Color colorSelected = new Color(0.4f, 0.4f, 0.4f, 0.8f);

    private void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        if (CommonValues.bSceneInfoArray[4])
        {
            CirCl.uiControl = true;

            for (int i = 0; i < canvasObjectArray.Length; i++)
            {
                canvasObjectArray[i].gameObject.SetActive(false);
            }
        }
        else
        {
            CirCl.uiControl = false;

            audioManager.playGameInfoApear();

            canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "SELECT THE NUMBER OF ROUNDS";
            canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "WÄHLE EINE ANZAHL AN RUNDEN";

            if (CommonValues.bPlayWithoutCircl)
            {
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "TOUCH THE SCREEN TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "BERÜHRE DEN BILDSCHIRM FÜR WEITER";                
            }
            else
            {
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "PRESS \"C\" TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "DRÜCKE \"C\" FÜR WEITER";
            }

            if (!CommonValues.bGermanLanguage)
            {
                canvasObjectArray[0].gameObject.SetActive(true);               
            }
            else
            {
                canvasObjectArray[1].gameObject.SetActive(true);
            }
        }
    }

    private void Start()
    {
        // Channels 0 and 2 are stopped and the track restarted only when channel 0 is not already
        // playing it, so moving between menu scenes that use the same track does not restart the
        // music.
        if (!CommonValues.bMusicDeactive)
        {
            if (!audioManager.isPlayingAudio(0, audioManager.GameMenuMusic[0].name))
            {
                audioManager.stopAudio(0);
                audioManager.stopAudio(2);
                audioManager.playAudio(0, audioManager.GameMenuMusic[0], 0.15f, true); // Game Menu Track
            }
        }
    }

    private void Update()
    {
        // Checked every frame until the flag set below is true, after which the hide sound and
        // canvas changes no longer run.
        if (!CommonValues.bSceneInfoArray[4] && !CommonValues.bPopUpActive)
        {
            for (int k = 0; k < CommonValues.MaxNumberOfPlayers; k++)
            {
                if (CirCl.GetButtonDown(k, 0))
                {
                    for (int i = 0; i < canvasObjectArray.Length; i++)
                    {
                        canvasObjectArray[i].gameObject.SetActive(false);
                    }

                    audioManager.playMaskDisapear();

                    CommonValues.bSceneInfoArray[4] = true;
                    CirCl.uiControl = true;
                }
            }
        }
    }
}

public class OkRoundsButton : MonoBehaviour
{
    public void ClickButton()
    {
        if (CommonValues.bSceneInfoArray[4] && !CommonValues.bPopUpActive)
        {
            // These checks run in order and each one overwrites the last, so the highest index
            // whose state is 0 wins: states 0, 1, 0, 1 give GameLevel 2. If no state is 0,
            // GameLevel keeps its previous value.
            if (CommonValues.iLevelModStateArray[0] == 0)
            {
                CommonValues.GameLevel = 0;
            }

            if (CommonValues.iLevelModStateArray[1] == 0)
            {
                CommonValues.GameLevel = 1;
            }

            if (CommonValues.iLevelModStateArray[2] == 0)
            {
                CommonValues.GameLevel = 2;
            }

            if (CommonValues.iLevelModStateArray[3] == 0)
            {
                CommonValues.GameLevel = 3;
            }

            // This button always sets the round limit to 3.
            CommonValues.iMaxNumberOfRounds = 3;
            // A new match: no rounds played, no points.
            CommonValues.iNumberOfRounds = 0;
            // Scores of all entries in PlayerParameterArray are cleared before the match scene
            // loads.
            for (int i = 0; i < CommonValues.PlayerParameterArray.Length; i++)
            {
                CommonValues.PlayerParameterArray[i].score = 0;
            }
            SceneManager.LoadScene(CommonValues.sSceneArray[10]);
        }        
    }
}
