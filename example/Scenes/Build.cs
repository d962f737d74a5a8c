using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Engine = StandIn.Engine;

/// <summary>What an animation clip does to the objects it moves: on entering its state, the
/// target is shown or hidden.</summary>
public sealed class ActiveOnEnter : StateMachineBehaviour
{
    public GameObject target;
    public bool active;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) => target.SetActive(active);
}

/// <summary>
/// The host's scenes: for each scene name in CommonValues.sSceneArray a public static method of
/// that name builds the objects the scene's scripts find, reference or need, wired as the engine's
/// editor would store it. Art and sound are blank placeholders. These are the building blocks.
/// </summary>
public static partial class Scenes
{
    /// <summary>A plain object, or a UI object (with a RectTransform) when ui is set.</summary>
    internal static GameObject Obj(string name, Transform parent = null, bool active = true, bool ui = false)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    internal static GameObject Ui(string name, Transform parent = null, bool active = true) => Obj(name, parent, active, true);

    /// <summary>An object at a place, e.g. a spawn point.</summary>
    internal static GameObject At(string name, Transform parent, Vector3 position, float yaw = 0f)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
        return go;
    }

    /// <summary>A prefab: an asset that only Instantiate brings into the scene.</summary>
    internal static GameObject Prefab(string name) => Engine.Asset(new GameObject(name));

    internal static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    internal static Button Btn(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            Label("Text", go.transform, label);
        }
        return button;
    }

    /// <summary>An input field with its "Placeholder" and "Text" children.</summary>
    internal static InputField Field(string name, Transform parent, string placeholder, UnityAction<string> onChanged = null)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        InputField field = go.AddComponent<InputField>();
        Label("Placeholder", go.transform, placeholder);
        Label("Text", go.transform);
        if (onChanged != null)
        {
            field.onValueChanged.AddListener(onChanged);
        }
        return field;
    }

    /// <summary>The English (0) and German (1) info overlays with their "Info" and "Confirm" texts;
    /// the screen's controller shows the one it needs. The Confirm text shakes (its animator's
    /// TextShaking state).</summary>
    internal static GameObject[] Overlays(Transform parent)
    {
        GameObject[] overlays = { Ui("InfoPanelEnglish", parent, false), Ui("InfoPanelGerman", parent, false) };
        foreach (GameObject overlay in overlays)
        {
            Label("Info", overlay.transform);
            Animator shaking = Label("Confirm", overlay.transform).gameObject.AddComponent<Animator>();
            Engine.AddAnimatorState(shaking, "TextShaking", 0f, null, new TextShaking());
        }
        return overlays;
    }

    /// <summary>A blank sound of that length.</summary>
    internal static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    internal static Sprite Blank(string name) => new Sprite { name = name };
}
