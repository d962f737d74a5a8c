/*
 * Shows a language-specific info panel before an arcade round and starts the countdown once a
 * player dismisses it, or skips the panel when scene flag 10 is already set. Awake writes the
 * confirm prompt and the exit hint from the touch-only and German settings, shows the English
 * panel (index 0) or the German panel (index 1), and holds the countdown. Update copies the Louise
 * round counter into two labels each frame and watches for a touch or button 0 from any player.
 * Dismissal hides every panel, starts the countdown and sets flag 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeCanvasGameController : MonoBehaviour
{
    private AudioManager audioManager;
    private ArcadeCountdownController countdownController;

    public GameObject[] canvasObjectArray;

    public Text counterText;
    public Text counter2Text;

    private Text timeExitText;

    void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        countdownController = GameObject.Find("Countdown").GetComponent<ArcadeCountdownController>();

        timeExitText = GameObject.Find("MainMenuText").GetComponent<Text>();

        // Flag 10 set means the panel was already dismissed, so every panel is hidden and the
        // countdown runs at once.
        if (CommonValues.bSceneInfoArray[10])
        {
            for (int i = 0; i < canvasObjectArray.Length; i++)
            {
                canvasObjectArray[i].gameObject.SetActive(false);
            }

            countdownController.bCountdownRunning = true;
        }
        else
        {
            audioManager.playGameInfoApear();

            if (CommonValues.bPlayWithoutCircl)
            {
                // Indexes 0 and 1 must exist, and each needs a child named Confirm with a Text;
                // index 0 holds English text and index 1 German.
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

            countdownController.bCountdownRunning = false;
        }

        if (CommonValues.bGermanLanguage)
        {
            // The touch-only hint overwrites the button-hold hint set just before it.
            timeExitText.text = "HAUPTMENÜ - HALTE \"C\" UND \"Z\"";

            if (CommonValues.bPlayWithoutCircl)
            {
                timeExitText.text = "ZUM HAUPTMENÜ";
            }
        }
        else
        {
            timeExitText.text = "MAIN MENU - HOLD \"C\" AND \"Z\"";

            if (CommonValues.bPlayWithoutCircl)
            {
                timeExitText.text = "TO MAIN MENU";
            }
        }
    }

    void Update()
    {
        counterText.text = CommonValues.iLouiseRounds.ToString();
        counter2Text.text = CommonValues.iLouiseRounds.ToString();

        // Once flag 10 is set this block is skipped for the rest of the scene; an open pop-up also
        // blocks dismissal.
        if (!CommonValues.bSceneInfoArray[10] && !CommonValues.bPopUpActive)
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < canvasObjectArray.Length; i++)
                {
                    canvasObjectArray[i].gameObject.SetActive(false);
                }

                audioManager.playMaskDisapear();
                countdownController.bCountdownRunning = true;
                CommonValues.bSceneInfoArray[10] = true;
            }

            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
            {
                // Button 0 of any player slot below MaxNumberOfPlayers dismisses the panel, with
                // the same result as a touch.
                if (CirCl.GetButtonDown(i, 0))
                {
                    for (int j = 0; j < canvasObjectArray.Length; j++)
                    {
                        canvasObjectArray[j].gameObject.SetActive(false);
                    }

                    audioManager.playMaskDisapear();
                    countdownController.bCountdownRunning = true;
                    CommonValues.bSceneInfoArray[10] = true;
                }
            }
        }
    }
}
