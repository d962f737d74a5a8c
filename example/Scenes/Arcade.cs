public static partial class Scenes
{
    /// <summary>The arcade's level select: ArcadeLevel1..ArcadeLevel10 (one selected at a time), OK
    /// plays the selected level.</summary>
    public static void Arcade()
    {
        CanvasArcadeController arcade = Screen<CanvasArcadeController>("CanvasArcade", c => c.ClickBackButton, false);
        arcade.canvasObjectArray = Overlays(arcade.transform);
        Numbered("ArcadeLevel", CommonValues.iMaxNumberOfGameMods, arcade.transform, arcade.ClickArcadeButton);
        Btn("OkButton", arcade.transform, arcade.ClickOkButton, "OK");
    }

    /// <summary>An arcade round against the COMs, with the arcade's own scripts.</summary>
    public static void ArcadeGame()
    {
        Round<ArcadeLevelManager, ArcadeLouiseManager, ArcadePlayerManager, ArcadeOrbitCameraSystem, ArcadeCanvasGameController, ArcadeCountdownController>();
        Obj("GameManager").AddComponent<ArcadeGameManager>();
    }
}
