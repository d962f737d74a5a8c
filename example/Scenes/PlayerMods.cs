public static partial class Scenes
{
    /// <summary>The players' mods: buttons GameMod1..GameMod10, as the script names them.</summary>
    public static void PlayerMods()
    {
        CanvasPlayerModsController mods = Screen<CanvasPlayerModsController>("PlayerModsCanvas", c => c.ClickBackButton);
        mods.canvasObjectArray = Overlays(mods.transform);
        Numbered("GameMod", CommonValues.iMaxNumberOfGameMods, mods.transform, mods.ClickGameModButton);
    }
}
