using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The garage: its overlays and the three buttons to the mod screens.</summary>
    public static void Garage()
    {
        CanvasGarageController garage = Screen<CanvasGarageController>("GarageCanvas", c => c.ClickBackButton);
        garage.canvasObjectArray = Overlays(garage.transform);
        Btn("GameModsButton", garage.transform, garage.ClickGameModsButton, "LEVELS");
        Btn("LouiseModsButton", garage.transform, garage.ClickLouiseModsButton, "LOUISE");
        Btn("PlayerModsButton", garage.transform, garage.ClickPlayerModsButton, "PLAYERS");
    }

    /// <summary>A menu screen's canvas with its controller, after the shared objects; its BackButton
    /// goes to back, the OkButton is there when the controller finds one, and the ShopButton is the
    /// one the sceneless canvas looks up on every menu frame.</summary>
    internal static T Screen<T>(string name, Func<T, UnityAction> back, bool ok = true) where T : MonoBehaviour
    {
        GameObject canvas = MenuCanvas(name);
        T controller = canvas.AddComponent<T>();
        if (ok)
        {
            Btn("OkButton", canvas.transform);
        }
        Btn("BackButton", canvas.transform, back(controller), "BACK");
        return controller;
    }

    /// <summary>Buttons prefix1..prefixN, each with a "Text" child (its label, if given), that hand
    /// their own object to click, as the editor stores it.</summary>
    internal static void Numbered(string prefix, int count, Transform parent, UnityAction<GameObject> click, string[] labels = null)
    {
        for (int i = 1; i <= count; i++)
        {
            Button button = Btn(prefix + i, parent, null, labels?[i - 1] ?? "");
            button.onClick.AddListener(() => click(button.gameObject));
        }
    }
}
