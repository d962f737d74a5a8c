using UnityEngine;

public static partial class Scenes
{
    /// <summary>The main menu with the login panel open. The first commit has no script behind the
    /// menu's buttons but the shop's, so the other screens are reached with `load SCENE`.</summary>
    public static void MainMenu()
    {
        Shared();
        GameObject menu = Ui("MainMenuCanvas");
        menu.AddComponent<Canvas>();
        Btn("SingleButton", menu.transform, null, "SINGLE");
        Btn("ShopButton", menu.transform, GameObject.Find("CanvasSceneless").GetComponent<CanvasScenelessController>().ClickShopButton, "SHOP");
    }
}
