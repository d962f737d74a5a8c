/*
 * Runs an arcade round from load to the next scene. Awake sets INIT and Start starts the level's
 * music and ambience. Once the countdown sets START, FixedUpdate moves the state to PLAY and then
 * checks each fixed step whether the game is over. Holding two buttons or a touch control for
 * three seconds returns to the main menu. GAMEOVER or VICTORY starts one delayed coroutine that
 * ranks players and teams, may unlock the next arcade level and loads scene 13.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ArcadeGameManager : MonoBehaviour
{
    [SerializeField]
    private float timeLimit = 200.0f;
    private float timeExit = 3.0f;
    public  static float time;

    private Image timeExitBar;

    private ArcadePlayerManager playerManagerComp;
    private AudioManager audioManagerComp;

    public CanvasGameController canvasController = null;

    private bool isCoroutineStarted = false;

    private CanvasScenelessController canvasScenelessController;

    private TouchSupport.touchEvent touchEvent;

    /// <summary>
    /// TouchSupport.onClickGameObject is static, so the handler is removed in OnDisable to keep the
    /// event from calling a disabled or destroyed manager.
    /// </summary>
    void OnEnable()
    {
        TouchSupport.onClickGameObject += InputByTouchSupport;
    }

    void OnDisable()
    {
        TouchSupport.onClickGameObject -= InputByTouchSupport;
    }

    void Awake()
    {
        playerManagerComp = GameObject.Find("PlayerManager").GetComponent<ArcadePlayerManager>();
        audioManagerComp = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        timeExitBar = GameObject.Find("MainMenuBar").GetComponent<Image>();

        canvasScenelessController = GameObject.Find("CanvasSceneless").gameObject.GetComponent<CanvasScenelessController>();

        CommonValues.setGameState(CommonValues.State.INIT);
    }

    void Start()
    {
        time = timeLimit;

        audioManagerComp.stopAudio(0);
        audioManagerComp.stopAudio(2);

        audioManagerComp.playAudio(0, audioManagerComp.GameMusic[CommonValues.GameLevel], 0.25f, true);

        // Level 2 gets its ambience at volume 0.5, and every other level uses 0.25 like the music;
        // channel 0 carries music and channel 2 ambience.
        if (CommonValues.GameLevel != 2)
        {
            audioManagerComp.playAudio(2, audioManagerComp.GameAmbience[CommonValues.GameLevel], 0.25f, true);
        }
        else
        {
            audioManagerComp.playAudio(2, audioManagerComp.GameAmbience[CommonValues.GameLevel], 0.5f, true);
        }
    }

    private bool isExitPressed = false;

    void Update()
    {
        if ((CirCl.GetButton(CommonValues.iEventSystemPlayer, 0) && CirCl.GetButton(CommonValues.iEventSystemPlayer, 1)) || isExitPressed)
        {
            timeExit -= Time.deltaTime;
            // Adding deltaTime / 3 fills the bar in the same three seconds the timer needs; after
            // 1.5 s of holding, timeExit is 1.5 and the bar is half full.
            timeExitBar.fillAmount += Time.deltaTime / 3.0f;

            if (timeExit < 0)
            {
                audioManagerComp.stopAudio(0);
                audioManagerComp.stopAudio(2);

                CommonValues.setGameState(CommonValues.State.MENU);
                SceneManager.LoadScene(CommonValues.sSceneArray[0]);
            }
        }
        else
        {
            timeExit = 3.0f;
            timeExitBar.fillAmount = 0.0f;
        }
    }

    void FixedUpdate()
    {
        if (CommonValues.getGameState() == CommonValues.State.START)
        {
            CommonValues.setGameState(CommonValues.State.PLAY);
        }
        else if (CommonValues.getGameState() == CommonValues.State.PLAY)
        {
            CommonMethods.checkArcadeGameIsOver();
        }
        else if ((CommonValues.getGameState() == CommonValues.State.GAMEOVER || CommonValues.getGameState() == CommonValues.State.VICTORY) && !isCoroutineStarted)
        {
            // Set before the coroutine starts so later fixed steps in GAMEOVER or VICTORY do not
            // start a second one; nothing in this class clears it.
            isCoroutineStarted = true;

            StartCoroutine(delayedSceneChange());
        }
    }

    void InputByTouchSupport(TouchSupport.touchEvent touch_event)
    {
        // Only objects whose name contains Touch drive the exit hold: a press sets the flag and a
        // release clears it.
        if (touch_event.name.Contains("Touch"))
        {
            if (touch_event.down)
            {
                isExitPressed = true;
            }
            else
            {
                isExitPressed = false;
            }
        }
    }

    IEnumerator delayedSceneChange()
    {
        yield return new WaitForSeconds(6.0f);

        audioManagerComp.stopAudio(0);
        audioManagerComp.stopAudio(2);

        CommonMethods.setPlayerRanking();
        CommonMethods.setTeamRanking();

        CommonValues.iNumberOfRounds++;

        if (CommonValues.getGameState() == CommonValues.State.VICTORY)
        {
            // Requires iArcadeLevel of at least 1. Example: at level 4 with entry 3 at 0, the
            // level advances to 5 and is confirmed and saved as an Arcade item; level 10 does not
            // advance.
            if (CommonValues.iArcadeStateArray[CommonValues.iArcadeLevel - 1] == 0)
            {
                if (CommonValues.iArcadeLevel <= 9)
                {
                    CommonValues.sGameItem = "Arcade";
                    CommonValues.iArcadeLevel++;
                    CommonValues.iGameItem = CommonValues.iArcadeLevel;

                    canvasScenelessController.ConfirmPurchase();
                    canvasScenelessController.SavePurchaseData();
                }
            }

            CommonValues.sCanvasSuddenDeathText = "3";
            CommonValues.iCanvasSuddenDeathTextSize = 300;
            SceneManager.LoadScene(CommonValues.sSceneArray[13]);
        }
        else
        {
            CommonValues.sCanvasSuddenDeathText = "3";
            CommonValues.iCanvasSuddenDeathTextSize = 300;
            SceneManager.LoadScene(CommonValues.sSceneArray[13]);
        }
        // SceneManager.LoadScene completes on the next frame, so this state is set before the new
        // scene starts.
        CommonValues.setGameState(CommonValues.State.MENU);
    }
}
