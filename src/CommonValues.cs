using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared state, kept across scenes. Every value starts from its field initializer, so
/// running the type initializer again gives a fresh game.
/// </summary>
public static class CommonValues
{
    public enum State
    {
        MENU,
        INIT,
        SET,
        START,
        PLAY,
        BREAK,
        GAMEOVER,
        DRAWN,
        VICTORY
    }

    private static State gameState = State.MENU;

    public static State getGameState()
    {
        return gameState;
    }

    public static void setGameState(State state)
    {
        gameState = state;
    }

    /// <summary>
    /// One seat at the table. index is the 1-based seat; mode 0 is off, 1 a player, 2 a COM and 3
    /// an online player; state 0 is out, 1 in the round and 2 back as a ghost; team 0 is no team.
    /// </summary>
    public struct sPlayer
    {
        public int index;
        public string name;
        public int state;
        public int mode;
        public int team;
        public int score;
        public int score_ranking;
        public int death_ranking;
        public int ranking_last_game;
        public int team_score;
        public int team_ranking;
        public int team_score_last_game;
        public int team_ranking_last_game;
        public int lives;
        public string color_text;
        public Color color;
        public Transform position;
    }

    public struct sTeam
    {
        public int member;
        public int active_member;
    }

    /// <summary>
    /// Values of the Louise mod states that some code compares by name.
    /// </summary>
    public static class LouiseModState
    {
        public const int NoAppearance = 0;
    }

    // players and teams
    public static int MaxNumberOfPlayers = 8;
    public static int MaxNumberOfTeams = 4;
    public static int NumberOfPlayers = 0;
    public static int NumberOfBots = 0;
    public static int NumberOfActivePlayers = 0;
    public static int NumberOfTeams = 0;
    /// <summary>
    /// Slot indexes (0-based) of the players whose state is above 0.
    /// </summary>
    public static List<int> iPlayerIdAliveList = new List<int>();

    public static string[] sPlayerNames = new string[] { "PLAYER 1", "PLAYER 2", "PLAYER 3", "PLAYER 4", "PLAYER 5", "PLAYER 6", "PLAYER 7", "PLAYER 8" };
    public static sPlayer[] PlayerParameterArray = createDefaultPlayers();
    public static sPlayer[] PlayerParameterArrayBuffer = createDefaultPlayers();
    public static sTeam[] TeamParameterArray = new sTeam[MaxNumberOfTeams];

    /// <summary>
    /// 1 players, 2 teams, 3 online.
    /// </summary>
    public static int GameMode = 1;
    public static int GameLevel = 0;

    /// <summary>
    /// Each seat's yaw in degrees: seats 1-4 at 0/90/180/270, seats 5-8 between them.
    /// </summary>
    public static float[] fPlayerViewpointArray = new float[] { 0.0f, 90.0f, 180.0f, 270.0f, 45.0f, 135.0f, 225.0f, 315.0f };
    public static float[] fPlayerViewpointArray2 = new float[] { 0.0f, 90.0f, 180.0f, 270.0f, 45.0f, 135.0f, 225.0f, 315.0f };

    // the round
    public static float fLouiseVelocity = 0.0f;
    public static int iLouiseRounds = 0;
    public static int iNumberOfDeaths = 0;
    public static int iNumberOfRounds = 0;
    public static int iMaxNumberOfRounds = 3;
    public static string sCanvasSuddenDeathText = "3";
    public static int iCanvasSuddenDeathTextSize = 300;

    // scenes
    public static string[] sSceneArray = new string[]
    {
        "MainMenu", "Shop", "Single", "Team", "Rounds", "Names", "Garage", "GameMods", "LouiseMods",
        "PlayerMods", "Game", "Score", "Validation", "Arcade", "ArcadeGame", "World", "Lobby", "WorldGame"
    };
    /// <summary>
    /// Per scene index: its info overlay has been dismissed.
    /// </summary>
    public static bool[] bSceneInfoArray = new bool[18];
    public static string sLastScene = "MainMenu";

    // settings and flags
    public static bool bGermanLanguage = false;
    public static bool bPlayWithoutCircl = false;
    public static bool bMusicDeactive = false;
    /// <summary>
    /// True while a popup is open; the login panel is open when the game starts.
    /// </summary>
    public static bool bPopUpActive = true;
    public static int iEventSystemPlayer = 0;
    public static bool bCreateAudioManagerOnce = false;
    public static bool bCreateCanvasScenelessOnce = false;
    public static bool bCreateNetworkManagerOnce = false;
    public static bool bCreateStoreManagerOnce = false;

    // mods: state 0 on, 1 off, 2 locked but purchasable, any other value unavailable
    public static int iMaxNumberOfGameMods = 10;

    public static int[] iLevelModStateArray = new int[] { 0, 2, 2, 2, 3, 3, 3, 3, 3, 3 };
    public static int[] iLevelModPriceArray = new int[] { 0, 100, 150, 200, 0, 0, 0, 0, 0, 0 };
    public static string[] sLevelModEnList = new string[] { "CLASSIC", "FARM", "MEDIEVAL", "MEADOW", "-", "-", "-", "-", "-", "-" };
    public static string[] sLevelModDeList = new string[] { "KLASSIK", "BAUERNHOF", "MITTELALTER", "WIESE", "-", "-", "-", "-", "-", "-" };
    public static List<string> sLevelModList = new List<string> { "GameMod1" };

    public static int[] iLouiseModStateArray = new int[] { 0, 2, 2, 3, 2, 3, 3, 3, 3, 3 };
    public static int[] iLouiseModPriceArray = new int[] { 0, 100, 150, 0, 100, 0, 0, 0, 0, 0 };
    public static string[] sLouiseModEnList = new string[] { "CLASSIC", "SPEED CHANGES", "HIDE AND SEEK", "-", "DIRECTION CHANGES", "-", "-", "-", "-", "-" };
    public static string[] sLouiseModDeList = new string[] { "KLASSIK", "TEMPOWECHSEL", "VERSTECKSPIEL", "-", "RICHTUNGSWECHSEL", "-", "-", "-", "-", "-" };
    public static List<string> sLouiseModList = new List<string> { "LouiseMod1" };

    public static int[] iPlayerModStateArray = new int[] { 0, 2, 2, 2, 3, 2, 2, 2, 2, 3 };
    public static int[] iPlayerModPriceArray = new int[] { 0, 200, 150, 150, 0, 100, 100, 100, 150, 0 };
    public static string[] sPlayerModEnList = new string[] { "CLASSIC", "8 PLAYERS", "GHOSTS", "PROTECTION", "-", "SWAP PLACES", "CHARGE SWING", "MEDIUM BOTS", "HARD BOTS", "-" };
    public static string[] sPlayerModDeList = new string[] { "KLASSIK", "8 SPIELER", "GEISTER", "SCHUTZ", "-", "PLATZTAUSCH", "SCHWUNG LADEN", "MITTLERE BOTS", "STARKE BOTS", "-" };
    public static List<string> sPlayerModList = new List<string> { "PlayerMod1" };

    // arcade
    public static int iArcadeLevel = 1;
    public static int[] iArcadeStateArray = new int[] { 0, 3, 3, 3, 3, 3, 3, 3, 3, 3 };
    public static string[] sArcadeList = new string[] { "LEVEL 1", "LEVEL 2", "LEVEL 3", "LEVEL 4", "LEVEL 5", "LEVEL 6", "LEVEL 7", "LEVEL 8", "LEVEL 9", "LEVEL 10" };
    public static List<string> sArcadeActiveList = new List<string> { "ArcadeLevel1" };

    // shop: product n (button "Currencyn", product id "currency_n") shows sCurrencyList[n-1] and
    // adds iGameCurrencyArray[n-1] chicks
    public static string[] sCurrencyList = new string[] { "100", "250", "500" };
    public static int[] iGameCurrencyArray = new int[] { 100, 250, 500 };
    public static int iGameCurrency = 0;
    /// <summary>
    /// The item the purchase popup acts on: "Currency", "Level", "Louise", "Player", "Arcade" or
    /// "World", and its 1-based number.
    /// </summary>
    public static string sGameItem = "";
    public static int iGameItem = 0;

    private static sPlayer[] createDefaultPlayers()
    {
        sPlayer[] players = new sPlayer[MaxNumberOfPlayers];
        for (int i = 0; i < players.Length; i++)
        {
            players[i].index = i + 1;
            players[i].name = "PLAYER " + (i + 1).ToString();
            players[i].lives = 3;
            players[i].color_text = "";
            players[i].color = Color.white;
        }
        return players;
    }
}
