/*
 * Shows the in-game info panel until it is dismissed, then keeps the round counters and the exit
 * hint current. Awake hides all panels. If flag 16 of bSceneInfoArray is still false, Awake plays
 * a sound, sets the confirm prompt for touch or controller play and shows the English or the
 * German panel. Update copies iLouiseRounds into both counter texts each frame. While no pop-up is
 * active, a touch or any player's C button hides the panel and sets the flag so it stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldCanvasGameController : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the English panel and index 1 the German one; each needs a child named Confirm.
    /// </summary>
    public GameObject[] canvasObjectArray;
    public Text timeText;
    public Text time2Text;
    public Text counterText;
    public Text counter2Text;

    private AudioManager audioManager;
    private Text timeExitText;

    private void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        timeExitText = GameObject.Find("MainMenuText").GetComponent<Text>();

        for (int i = 0; i < canvasObjectArray.Length; i++)
        {
            canvasObjectArray[i].gameObject.SetActive(false);
        }

        if (!CommonValues.bSceneInfoArray[16])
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
        }
        else
        {
            for (int i = 0; i < canvasObjectArray.Length; i++)
            {
                canvasObjectArray[i].gameObject.SetActive(false);
            }
        }

        // The exit hint names the C and Z hold that WorldGameManager checks, or shows a plain
        // label when playing without the controller.
        if (CommonValues.bGermanLanguage)
        {
            timeExitText.text = "HAUPTMENÜ - HALTE \"C\" & \"Z\"";

            if (CommonValues.bPlayWithoutCircl)
            {
                timeExitText.text = "ZUM HAUPTMENÜ";
            }
        }
        else
        {
            timeExitText.text = "MAIN MENU - HOLD \"C\" & \"Z\"";

            if (CommonValues.bPlayWithoutCircl)
            {
                timeExitText.text = "TO MAIN MENU";
            }
        } 
    }

    private void Update()
    {
        counterText.text = CommonValues.iLouiseRounds.ToString();
        counter2Text.text = CommonValues.iLouiseRounds.ToString();

        if (!CommonValues.bSceneInfoArray[16] && !CommonValues.bPopUpActive)
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < canvasObjectArray.Length; i++)
                {
                    canvasObjectArray[i].gameObject.SetActive(false);
                }

                audioManager.playMaskDisapear();

                // Setting the flag ends this check on later frames, so the hide and the sound
                // happen once.
                CommonValues.bSceneInfoArray[16] = true;
            }

            // This runs even in the frame a touch already dismissed the panel, so a C press in
            // that same frame repeats the hide and the sound.
            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
            {
                if (CirCl.GetButtonDown(i, (int)CirCl.ButtonName.ButtonC))
                {
                    for (int j = 0; j < canvasObjectArray.Length; j++)
                    {
                        canvasObjectArray[j].gameObject.SetActive(false);
                    }

                    audioManager.playMaskDisapear();

                    CommonValues.bSceneInfoArray[16] = true;
                }
            }
        }
    }
}
