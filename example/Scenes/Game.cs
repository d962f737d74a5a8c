using UnityEngine;
using UnityEngine.UI;
using Engine = StandIn.Engine;

/// <summary>Hides the countdown's label, as the countdown's ClearCountdown animation does.</summary>
public sealed class ClearCountdownLabel : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
        animator.GetComponent<Text>().enabled = false;
}

public static partial class Scenes
{
    /// <summary>The local match's round.</summary>
    public static void Game() => Round<LevelManager, LouiseManager, PlayerManager, OrbitCameraSystem, CanvasGameController, ArcadeCountdownController, GameManager>();

    /// <summary>A round: the level, Louise and the players around the table, the camera rig, the
    /// HUD with its info overlay, countdown and hold-to-exit bar, the touch buttons, and the
    /// manager; the scripts are the scene's own (their fields have the same names).</summary>
    internal static void Round<TLevel, TLouise, TPlayers, TCamera, THud, TCountdown, TManager>()
        where TLevel : Component where TLouise : Component where TPlayers : Component where TCamera : Component
        where THud : Component where TCountdown : Component where TManager : Component
    {
        Shared();

        dynamic level = Obj("LevelManager").AddComponent<TLevel>();
        level.backgroundImage = Ui("Background").AddComponent<RawImage>();
        level.lightSpawnPoint = At("LightSpawnPoint", null, TableCentre + new Vector3(0f, 20f, 0f)).transform;
        level.groundSpawnPoint = At("GroundSpawnPoint", null, Vector3.zero).transform;
        level.backgroundSpawnPoint = At("BackgroundSpawnPoint", null, new Vector3(0f, 0f, 50f)).transform;
        level.levelLightArray = LevelPrefabs("Light");
        level.levelGroundArray = LevelPrefabs("Ground");
        level.levelBackgroundArray = LevelPrefabs("Background");
        level.levelBackgroundTextureArray = new Texture[Levels.Length];
        level.levelSkyboxes = new Material[Levels.Length];
        for (int i = 0; i < Levels.Length; i++)
        {
            level.levelBackgroundTextureArray[i] = new Texture { name = Levels[i] + "Background" };
            level.levelSkyboxes[i] = new Material { name = Levels[i] + "Sky" };
        }

        GameObject louiseManager = Obj("LouiseManager");
        louiseManager.AddComponent<AudioSource>();
        dynamic louise = louiseManager.AddComponent<TLouise>();
        louise.louiseSpawnPoint = At("LouiseSpawnPoint", null, TableCentre).transform;
        louise.louiseArray = new GameObject[Levels.Length];
        for (int i = 0; i < Levels.Length; i++)
        {
            louise.louiseArray[i] = LouisePrefab(i);
        }
        louise.soundAppear = Clip("LouiseAppear", 0.5f);
        louise.soundDisappear = Clip("LouiseDisappear", 0.5f);

        GameObject playerManager = Obj("PlayerManager");
        dynamic players = playerManager.AddComponent<TPlayers>();
        GameObject[] coins = CoinPrefabs();
        players.playerArray = new GameObject[8];
        players.playerMaterialArray = new Material[8];
        for (int i = 0; i < 8; i++)
        {
            players.playerArray[i] = PlayerPrefab(i + 1, coins);
            players.playerMaterialArray[i] = new Material { name = "Team" + (i + 1) };
        }
        players.playerColorArray = PlayerColors();
        players.playerSpawnPointArray = SeatSpawnPoints(playerManager.transform);

        GameObject rig = Obj("OrbitCameraSystem");
        rig.AddComponent<TCamera>();
        Obj("OrbitCamera", rig.transform).AddComponent<Camera>();

        GameObject canvas = Ui("CanvasGame");
        canvas.AddComponent<Canvas>();
        dynamic hud = canvas.AddComponent<THud>();
        hud.canvasObjectArray = Overlays(canvas.transform);
        hud.timeText = Label("TimeText", canvas.transform);
        hud.time2Text = Label("TimeText2", canvas.transform);
        hud.counterText = Label("CounterText", canvas.transform);
        hud.counter2Text = Label("CounterText2", canvas.transform);
        Text countdown = Label("Countdown", canvas.transform);
        countdown.gameObject.AddComponent<TCountdown>();
        Animator countdownAnimator = countdown.gameObject.AddComponent<Animator>();
        Engine.AddAnimatorState(countdownAnimator, "Countdown");
        Engine.AddAnimatorState(countdownAnimator, "ClearCountdown", 0f, null, new ClearCountdownLabel());
        Label("MainMenuText", canvas.transform);
        Ui("MainMenuBar", canvas.transform).AddComponent<Image>().fillAmount = 0f;
        for (int i = 1; i <= 8; i++)
        {
            GameObject touch = Ui("Player_" + i, canvas.transform);
            touch.AddComponent<Image>();
            touch.AddComponent<TouchSupport>();
        }
        GameObject exit = Ui("MainMenuTouch", canvas.transform);
        exit.AddComponent<Image>();
        exit.AddComponent<TouchSupport>();

        ((dynamic)Obj("GameManager").AddComponent<TManager>()).canvasController = hud;
    }
}
