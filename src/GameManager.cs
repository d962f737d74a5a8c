using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The local match's manager: starts the level music, runs the hold-to-exit and the match clock,
/// advances the game state and, after game over or a draw, ranks the players and loads the Score
/// scene.
/// </summary>
public class GameManager : MonoBehaviour
{
    [SerializeField]
    private float timeLimit = 200.0f;
    /// <summary>
    /// Seconds the exit must be held; 3 s fills the bar from 0 to 1 at deltaTime / 3 per frame.
    /// </summary>
    private float timeExit = 3.0f;
    /// <summary>
    /// Seconds left in the match; counts down only during PLAY. CanvasGameController shows it.
    /// </summary>
    public static float time = 200.0f;

    private Image timeExitBar;

    private PlayerManager playerManagerComp;
    private AudioManager audioManagerComp;

    public CanvasGameController canvasController = null;

    private bool isCoroutineStarted = false;

    private CanvasScenelessController canvasScenelessController;

    private TouchSupport.touchEvent touchEvent;

    /// <summary>
    /// Registers the touch handler while enabled and removes it when disabled, so a destroyed
    /// manager does not keep receiving events.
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
        playerManagerComp = GameObject.Find("PlayerManager").GetComponent<PlayerManager>();
        audioManagerComp = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        timeExitBar = GameObject.Find("MainMenuBar").GetComponent<Image>();

        canvasScenelessController = GameObject.Find("CanvasSceneless").gameObject.GetComponent<CanvasScenelessController>();

        // Resets the state to INIT, so the countdown and other components start from a known
        // state.
        CommonValues.setGameState(CommonValues.State.INIT);
    }

    void Start()
    {
        time = timeLimit;

        audioManagerComp.stopAudio(0);
        audioManagerComp.stopAudio(2);

        audioManagerComp.playAudio(0, audioManagerComp.GameMusic[CommonValues.GameLevel], 0.25f, true);

        // Level 2 plays its ambience at twice the volume of the other levels.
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
        // The exit needs buttons C and Z held together by the event-system player, or the
        // on-screen touch held.
        if ((CirCl.GetButton(CommonValues.iEventSystemPlayer, (int)CirCl.ButtonName.ButtonC) && CirCl.GetButton(CommonValues.iEventSystemPlayer, (int)CirCl.ButtonName.ButtonZ)) || isExitPressed)
        {
            timeExit -= Time.deltaTime;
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
            // Releasing early restarts the full 3 s and empties the bar.
            timeExit = 3.0f;
            timeExitBar.fillAmount = 0.0f;
        }
    }

    void FixedUpdate()
    {
        // START lasts only one physics step before becoming PLAY.
        if (CommonValues.getGameState() == CommonValues.State.START)
        {
            CommonValues.setGameState(CommonValues.State.PLAY);
        }
        else if (CommonValues.getGameState() == CommonValues.State.PLAY)
        {
            // The clock stops at 0; checkGameIsOver then ends the match as a draw.
            time -= Time.deltaTime;
            if (time < 0)
            {
                time = 0.0f;
            }

            CommonMethods.checkGameIsOver();
        }
        else if ((CommonValues.getGameState() == CommonValues.State.GAMEOVER || CommonValues.getGameState() == CommonValues.State.DRAWN) && !isCoroutineStarted)
        {
            isCoroutineStarted = true;

            StartCoroutine(delayedSceneChange());
        }
    }

    void InputByTouchSupport(TouchSupport.touchEvent touch_event)
    {
        // Only touch objects whose name contains "Touch" drive the exit; down holds it, up
        // releases it.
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

    /// <summary>
    /// Waits 6 s so the end of the round stays visible, then stores rankings, counts the round and
    /// loads the Score scene (slot 11).
    /// </summary>
    IEnumerator delayedSceneChange()
    {
        yield return new WaitForSeconds(6.0f);

        audioManagerComp.stopAudio(0);
        audioManagerComp.stopAudio(2);

        CommonMethods.setPlayerRanking();
        CommonMethods.setTeamRanking();

        CommonValues.iNumberOfRounds++;

        // Resets the countdown text to "3" at size 300 for the next round's countdown.
        CommonValues.sCanvasSuddenDeathText = "3";
        CommonValues.iCanvasSuddenDeathTextSize = 300;
        SceneManager.LoadScene(CommonValues.sSceneArray[11]);
    }
}
