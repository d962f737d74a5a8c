/*
 * Shows the team-mode info overlay in English or German until the first touch or press of CirCl
 * button 0, and after that keeps it hidden. Awake hides both overlays if bSceneInfoArray[3] is
 * already set. Otherwise it fills the texts, plays a sound and sets CirCl.uiControl to false.
 * Unlike the single-player overlay, Update also dismisses it on any screen touch. Setting the flag
 * unlocks OkTeamButton and BackTeamButton and lets SelectTeamButton react to CirCl presses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasTeamController : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the English overlay and index 1 the German one; each needs "Info" and "Confirm"
    /// Text children.
    /// </summary>
    public GameObject[] canvasObjectArray;

    // audio manager object
    private AudioManager audioManager;

    // initialisation
    void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        if (CommonValues.bSceneInfoArray[3])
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
            canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "PLAY WITH OTHER PLAYER OR TOGETHER WITH THE COMPUTER IN ONE TEAM";
            canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "SPIELE ZUSAMMEN MIT ANDEREN SPIELERN ODER MIT DEM COMPUTER IN EINEM TEAM";
            if (CommonValues.bPlayWithoutCircl)
            {
                // enables CirCl : touch the screen to continue
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "TOUCH THE SCREEN TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "BERÜHRE DEN BILDSCHIRM FÜR WEITER";
            }
            else
            {
                // activates "C" : Press "C" to continue
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "PRESS \"C\" TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "DRÜCKE \"C\" FÜR WEITER";
            }
            // Only the overlay for the current language is shown; both were filled above.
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
    private void Update()
    {
        if (!CommonValues.bSceneInfoArray[3])
        {
            if (!CommonValues.bPopUpActive)
            {
                // Any screen touch also dismisses the overlay here and returns CirCl input to the
                // UI.
                if (Input.touchCount > 0)
                {
                    for (int j = 0; j < canvasObjectArray.Length; j++)
                    {
                        canvasObjectArray[j].gameObject.SetActive(false);
                    }
                    audioManager.playMaskDisapear();
                    // The flag is static, so Awake skips the overlay on later visits.
                    CommonValues.bSceneInfoArray[3] = true;
                    CirCl.uiControl = true;
                }
                // The player loop runs in the same frame even if a touch has just set the flag, so
                // a touch and a CirCl press together hide the overlay and play the sound twice.
                for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
                {
                    // CirCl touch input is like a button press
                    if (CirCl.GetButtonDown(i, 0))
                    {
                        for (int j = 0; j < canvasObjectArray.Length; j++)
                        {
                            canvasObjectArray[j].gameObject.SetActive(false);
                        }
                        audioManager.playMaskDisapear();
                        CommonValues.bSceneInfoArray[3] = true;
                        CirCl.uiControl = true;
                    }
                }
            }
        }
    }
}
