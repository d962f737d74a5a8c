public static partial class Scenes
{
    /// <summary>The level mods: buttons GameMod1..GameMod10.</summary>
    public static void GameMods()
    {
        // ok defaults to true, so an OkButton with no listener is added beside the BackButton
        // wired to ClickBackButton.
        CanvasGameModsController mods = Screen<CanvasGameModsController>("GameModsCanvas", c => c.ClickBackButton);
        mods.canvasObjectArray = Overlays(mods.transform);
        // Each GameModN button hands its own object to ClickGameModButton.
        Numbered("GameMod", CommonValues.iMaxNumberOfGameMods, mods.transform, mods.ClickGameModButton);
    }
}
