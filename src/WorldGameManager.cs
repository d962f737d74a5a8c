/*
 * Runs the round's timing and exit flow. Awake finds the scene's managers and sets the state to
 * START. Start resets the shared timer, starts the level's music and ambience, and lets the lobby
 * host start the relay. Update handles the hold-to-exit back to the menu, and FixedUpdate watches
 * the lobby data and the game state. Once the state is GAMEOVER or DRAWN, a single coroutine ranks
 * players and teams, counts the round and loads the next scene.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldGameManager : NetworkBehaviour
{
    [SerializeField] private float timeLimit = 200;
    /// <summary>
    /// Static, so other scripts read the same remaining time; Start resets it to timeLimit each
    /// time this scene loads.
    /// </summary>
    public static float time;
    private float timeExit = 3;
    public WorldCanvasGameController canvasController;

    private Image timeExitBar;
    private WorldPlayerManager playerManagerComp;
    private AudioManager audioManagerComp;
    private bool isCoroutineStarted;

    private CanvasScenelessController canvasScenelessController;

    private TouchSupport.touchEvent touchEvent;
    private bool isExitPressed;

    private NetcodeManager netcodeManager;

    private void OnEnable()
    {
        TouchSupport.onClickGameObject += InputByTouchSupport;
    }

    private void OnDisable()
    {
        TouchSupport.onClickGameObject -= InputByTouchSupport;
    }

    private void Awake()
    {
        playerManagerComp = GameObject.Find("PlayerManager").GetComponent<WorldPlayerManager>();
        audioManagerComp = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        timeExitBar = GameObject.Find("MainMenuBar").GetComponent<Image>();
        canvasScenelessController = GameObject.Find("CanvasSceneless").gameObject.GetComponent<CanvasScenelessController>();
        netcodeManager = GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();
        CommonValues.setGameState(CommonValues.State.START);
    }

    private void Start()
    {
        time = timeLimit;

        audioManagerComp.stopAudio(0);
        audioManagerComp.stopAudio(2);
        audioManagerComp.playAudio(0, audioManagerComp.GameMusic[CommonValues.GameLevel], 0.25f, true);

        // Level 2 gets its ambience at 0.50 volume and every other level at 0.25. Music always
        // plays at 0.25 on channel 0, ambience on channel 2.
        if (CommonValues.GameLevel != 2)
        {
            audioManagerComp.playAudio(2, audioManagerComp.GameAmbience[CommonValues.GameLevel], 0.25f, true);
        }
        else
        {
            audioManagerComp.playAudio(2, audioManagerComp.GameAmbience[CommonValues.GameLevel], 0.50f, true);
        }

        if (netcodeManager.isLobbyHost)
        {
            netcodeManager.StartRelay();
        }
    }

    private void Update()
    {
        // Pressing "C" & "Z" for at least 3 seconds to return to the main menu
        if (CirCl.GetButton(CommonValues.iEventSystemPlayer, (int)CirCl.ButtonName.ButtonC) && CirCl.GetButton(CommonValues.iEventSystemPlayer, (int)CirCl.ButtonName.ButtonZ) || isExitPressed)
        {
            // && binds before ||, so either both buttons held together or a touch hold counts. The
            // bar gains deltaTime/3 per frame, so it fills while timeExit drops from 3 to 0: at 50
            // frames per second that is about 0.0067 per frame over 150 frames.
            timeExit -= Time.deltaTime;
            timeExitBar.fillAmount += Time.deltaTime / 3;

            if (timeExit < 0)
            {
                audioManagerComp.stopAudio(0);
                audioManagerComp.stopAudio(2);

                // The network session is shut down before the lobby is handled: the host removes
                // the lobby, while a client leaves it and drops its reference.
                NetworkManager.Singleton.Shutdown();

                if (netcodeManager.isLobbyHost)
                {
                    netcodeManager.RemoveLobby();
                }
                else
                {
                    netcodeManager.LeaveLobby();
                    netcodeManager.netcodeLobby = null;
                }

                CommonValues.setGameState(CommonValues.State.MENU);
                SceneManager.LoadScene(CommonValues.sSceneArray[15]);
            }
        }
        else
        {
            // Letting go early resets both the countdown and the bar, so the hold must be
            // continuous.
            timeExit = 3;
            timeExitBar.fillAmount = 0;
        }
    }

    private void FixedUpdate()
    {
        // While the lobby data reports Play, the state is forced to PLAY and the method returns
        // before it reaches the game-over check.
        if (netcodeManager.netcodeLobby != null && netcodeManager.netcodeLobby.Data["State"].Value == "Play")
        {
            CommonValues.setGameState(CommonValues.State.PLAY);
            return;
        }

        if (CommonValues.getGameState() != CommonValues.State.PLAY)
        {
            if ((CommonValues.getGameState() == CommonValues.State.GAMEOVER || CommonValues.getGameState() == CommonValues.State.DRAWN) && !isCoroutineStarted)
            {
                // The flag is set before the coroutine starts, so later fixed steps in GAMEOVER or
                // DRAWN don't start a second scene change.
                isCoroutineStarted = true;
                StartCoroutine(delayedSceneChange());
            }
        }
    }

    private void InputByTouchSupport(TouchSupport.touchEvent touch_event)
    {
        if (touch_event.name.Contains("Touch"))
        {
            // Only touch objects whose name contains "Touch" change the flag. It follows press and
            // release, so Update treats a touch hold like holding both buttons.
            isExitPressed = touch_event.down;
        }
    }

    private System.Collections.IEnumerator delayedSceneChange()
    {
        yield return new WaitForSeconds(5.5f);

        audioManagerComp.stopAudio(0);
        audioManagerComp.stopAudio(2);

        // Player and team rankings are written into the shared data before the next scene loads;
        // ScoreManager2 orders its entries by these rankings.
        CommonMethods.setPlayerRanking();
        CommonMethods.setTeamRanking();

        CommonValues.iNumberOfRounds++;

        yield return new WaitForSeconds(0.5f);

        // Both branches set the same countdown text "3" at size 300, which
        // WorldCountdownController reads, and load the same scene.
        if (CommonValues.iNumberOfRounds >= CommonValues.iMaxNumberOfRounds)
        {
            CommonValues.sCanvasSuddenDeathText = "3";
            CommonValues.iCanvasSuddenDeathTextSize = 300;
            SceneManager.LoadScene(CommonValues.sSceneArray[15]);
        }
        else
        {
            CommonValues.sCanvasSuddenDeathText = "3";
            CommonValues.iCanvasSuddenDeathTextSize = 300;
            SceneManager.LoadScene(CommonValues.sSceneArray[15]);
        }
        // LoadScene takes effect after the current frame, so this state change still runs before
        // the scene is replaced.
        CommonValues.setGameState(CommonValues.State.MENU);
    }
}
