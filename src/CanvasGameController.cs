/*
 * Shows the in-game clock and round counter, and holds the match countdown until a one-time info
 * panel is dismissed. Awake checks CommonValues.bSceneInfoArray[10]: when set, the panels are
 * hidden and the ArcadeCountdownController runs at once; otherwise the panel for the chosen
 * language is shown and the countdown is paused. Update redraws both copies of clock and counter
 * every frame and, while the panel is up and no pop-up is open, a touch or button 0 of any player
 * hides it, starts the countdown and sets the flag so the panel is skipped next time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameController : MonoBehaviour
{
    public GameObject[] canvasObjectArray;
    public Text timeText;
    public Text time2Text;
    public Text counterText;
    public Text counter2Text;

    private AudioManager audioManager;
    private ArcadeCountdownController countdownController;
    private Text timeExitText;

    // Use this for initialization
    void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        countdownController = GameObject.Find("Countdown").GetComponent<ArcadeCountdownController>();
        timeExitText = GameObject.Find("MainMenuText").GetComponent<Text>();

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
            // The exit hint names holding "C" and "Z" and becomes a plain label when
            // CommonValues.bPlayWithoutCircl is set.
            timeExitText.text = "HAUPTMENÜ - HALTE \"C\" UND \"Z\"";
            if(CommonValues.bPlayWithoutCircl)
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

    // Update is called once per frame
    void Update()
    {
        float time = GameManager.time;
        // Splits GameManager.time into minutes and whole seconds, seconds padded to two digits;
        // e.g. 125.7 gives min 2 and sec 5, shown as "2:05".
        int min = (int)(time / 60);
        int sec = (int)(time - (min * 60));
        timeText.text = min.ToString() + ":" + sec.ToString("D2");
        time2Text.text = min.ToString() + ":" + sec.ToString("D2");
        // Both counter texts show CommonValues.iLouiseRounds.
        counterText.text = CommonValues.iLouiseRounds.ToString();
        counter2Text.text = CommonValues.iLouiseRounds.ToString();

		if (!CommonValues.bSceneInfoArray[10] && !CommonValues.bPopUpActive)
        {
            // A touch leads to the same steps as button 0 below; any touch counts, whatever the
            // input mode.
            if (Input.touchCount > 0)
            {
                for (int ii = 0; ii < canvasObjectArray.Length; ii++)
                {
                    canvasObjectArray[ii].gameObject.SetActive(false);
                }

                audioManager.playMaskDisapear();
                countdownController.bCountdownRunning = true;
                CommonValues.bSceneInfoArray[10] = true;
            }

            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
			{
				if (CirCl.GetButtonDown(i, 0))
				{
                    for (int ii = 0; ii < canvasObjectArray.Length; ii++)
                    {
                        canvasObjectArray[ii].gameObject.SetActive(false);
                    }

                    audioManager.playMaskDisapear();
                    countdownController.bCountdownRunning = true;
                    CommonValues.bSceneInfoArray[10] = true;
                }
            }
        }   
    }
}
