using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Engine = StandIn.Engine;

public static partial class Scenes
{
    /// <summary>The players match's setup: Player1..Player8 cycle off / player / COM; OK (two or more)
    /// goes to Rounds.</summary>
    public static void Single()
    {
        GameObject canvas = MenuCanvas("CanvasSingle");
        canvas.AddComponent<CanvasSingleController>().canvasObjectArray = Overlays(canvas.transform);
        GameObject[] sprites = SpriteHolders("Off", "Player", "Com");
        Slots(canvas, slot =>
        {
            SelectSingleButton select = slot.AddComponent<SelectSingleButton>();
            select.oPlayerModeArray = sprites;
            return select.ClickButton;
        });
        OkAndBack(canvas, canvas.AddComponent<OkSingleButton>().ClickButton, canvas.AddComponent<BackSingleButton>().ClickButton);
        Ui("SelectModeButton", canvas.transform).AddComponent<SelectModeButton>().modeArray = SpriteHolders("CirclMode", "TouchMode");
    }

    /// <summary>The team match's setup: each click on Player1..Player8 steps off, player of team 1..4,
    /// COM of team 1..4; OK (two or more teams) goes to Rounds.</summary>
    public static void Team()
    {
        GameObject canvas = MenuCanvas("CanvasTeam");
        canvas.AddComponent<CanvasTeamController>().canvasObjectArray = Overlays(canvas.transform);
        GameObject[] sprites = SpriteHolders("Off", "PlayerTeam1", "PlayerTeam2", "PlayerTeam3", "PlayerTeam4", "ComTeam1", "ComTeam2", "ComTeam3", "ComTeam4");
        Slots(canvas, slot =>
        {
            SelectTeamButton select = slot.AddComponent<SelectTeamButton>();
            select.oPlayerModeArray = sprites;
            return select.ClickButton;
        });
        OkAndBack(canvas, canvas.AddComponent<OkTeamButton>().ClickButton, canvas.AddComponent<BackTeamButton>().ClickButton);
        Ui("SelectModeButton", canvas.transform).AddComponent<SelectModeButton>().modeArray = SpriteHolders("CirclMode", "TouchMode");
    }

    /// <summary>Three rounds on the level the level mods give; OK starts the match.</summary>
    public static void Rounds()
    {
        GameObject canvas = MenuCanvas("CanvasRounds");
        canvas.AddComponent<CanvasRoundsController>().canvasObjectArray = Overlays(canvas.transform);
        OkAndBack(canvas, canvas.AddComponent<OkRoundsButton>().ClickButton, canvas.AddComponent<BackRoundsButton>().ClickButton);
    }

    /// <summary>A menu screen's canvas, with the ShopButton the currency bar expects in the menu.</summary>
    internal static GameObject MenuCanvas(string name)
    {
        Shared();
        GameObject canvas = Ui(name);
        canvas.AddComponent<Canvas>();
        Btn("ShopButton", canvas.transform, GameObject.Find("CanvasSceneless").GetComponent<CanvasScenelessController>().ClickShopButton, "SHOP");
        return canvas;
    }

    /// <summary>The slot buttons Player1..Player8; select adds a slot's script and gives its click.</summary>
    private static void Slots(GameObject canvas, System.Func<GameObject, UnityAction> select)
    {
        for (int i = 1; i <= 8; i++)
        {
            Button slot = Btn("Player" + i, canvas.transform);
            slot.onClick.AddListener(select(slot.gameObject));
        }
    }

    private static void OkAndBack(GameObject canvas, UnityAction ok, UnityAction back)
    {
        Btn("OkButton", canvas.transform, ok, "OK");
        Btn("BackButton", canvas.transform, back, "BACK");
    }

    /// <summary>The round's end: the victory panel (its animation ends in ClearMask), the ranking
    /// list on its spawn points, the rounds "n/3", Continue and Main menu.</summary>
    public static void Score()
    {
        Shared();
        GameObject canvas = Ui("CanvasScore");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScoreController>();

        ScoreManager2 scores = Obj("ScoreManager").AddComponent<ScoreManager2>();
        GameObject entry = Engine.Asset(new GameObject("ScoreEntry", typeof(RectTransform)));
        Label("PlayerText", entry.transform);
        Label("PlayerScore", entry.transform);
        scores.oPlayerScore = new[] { entry };
        GameObject list = Ui("PlayerScoreList", canvas.transform);
        scores.oPlayerScoreSpawnPointArray = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            scores.oPlayerScoreSpawnPointArray[i] = Ui("SpawnPoint" + (i + 1), list.transform).transform;
        }

        Label("RoundsText", canvas.transform);
        Label("RoundsText2", canvas.transform);
        Label("RoundsText3", canvas.transform);
        Label("RoundsText4", canvas.transform);

        GameObject victory = Ui("VictoryPanel", canvas.transform);
        Animator animator = victory.AddComponent<Animator>();
        Engine.AddAnimatorState(animator, "Victory", 3f, "Cleared");
        Engine.AddAnimatorState(animator, "Cleared", 0f, null, new ClearMask());

        Button next = Btn("ContinueButton", canvas.transform, null, "CONTINUE");
        next.onClick.AddListener(next.gameObject.AddComponent<ContinueButton>().ClickButton);
        Btn("MainMenuButton", canvas.transform, canvas.AddComponent<MainMenuButton>().ClickButton, "MAIN MENU");
        // MainMenuButton sets MENU in the frame before the main menu loads; in that frame the
        // currency bar looks for a ShopButton here. As in the menu, it can't be clicked.
        Btn("ShopButton", canvas.transform).interactable = false;
    }

    /// <summary>Assets whose Image holds a sprite, one per name, as the slot buttons read them.</summary>
    private static GameObject[] SpriteHolders(params string[] names)
    {
        GameObject[] holders = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            holders[i] = Prefab(names[i]);
            holders[i].AddComponent<Image>().sprite = Blank(names[i]);
        }
        return holders;
    }
}
