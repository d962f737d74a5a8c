/*
 * Builds the names screen, whose input fields call the controller's InputGuidelines on every
 * change.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The names: eight input fields PlayerName1..PlayerName8, filtered as they change.</summary>
    public static void Names()
    {
        // ok is false, so only the BackButton is added.
        CanvasNameController names = Screen<CanvasNameController>("NamesCanvas", c => c.ClickBackButton, ok: false);
        names.canvasObjectArray = Overlays(names.transform);
        // The field count follows CommonValues.sPlayerNames.Length.
        names.nameObjectArray = new GameObject[CommonValues.sPlayerNames.Length];
        for (int i = 0; i < names.nameObjectArray.Length; i++)
        {
            // Index i becomes PlayerName(i + 1); the changed value itself is ignored.
            names.nameObjectArray[i] = Field("PlayerName" + (i + 1), names.transform, "", _ => names.InputGuidelines()).gameObject;
        }
    }
}
