public static partial class Scenes
{
    /// <summary>Louise's mods: buttons GameMod1..GameMod10, as the script names them.</summary>
    public static void LouiseMods()
    {
        CanvasLouiseModsController mods = Screen<CanvasLouiseModsController>("LouiseModsCanvas", c => c.ClickBackButton);
        mods.canvasObjectArray = Overlays(mods.transform);
        Numbered("GameMod", CommonValues.iMaxNumberOfGameMods, mods.transform, mods.ClickGameModButton);
    }
}
