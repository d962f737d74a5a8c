using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Engine = StandIn.Engine;

/// <summary>
/// The host: plays the engine's part. It starts a scene, runs frames and carries out the typed
/// commands; the tests use the same calls. Each command that acts (click, type, press, release,
/// key, touch, tap) is followed by one frame, as the engine would handle the input in a frame.
/// </summary>
public sealed class Host
{
    private Host() { }

    /// <summary>A fresh engine, fresh CommonValues, fresh services and PlayerPrefs kept in
    /// prefsPath; then the scene is loaded and its objects awake, before any frame runs.</summary>
    public static Host Start(string prefsPath, bool touch = false, bool german = false, bool noMusic = false, string scene = "MainMenu")
    {
        Engine.Reset();
        StandIn.Services.Reset();
        ResetCommonValues();
        CommonValues.bPlayWithoutCircl = touch;
        CommonValues.bGermanLanguage = german;
        CommonValues.bMusicDeactive = noMusic;
        Engine.PlayerPrefsPath = prefsPath;
        Engine.SceneNames = CommonValues.sSceneArray;
        foreach (string name in CommonValues.sSceneArray)
        {
            MethodInfo builder = typeof(Scenes).GetMethod(name, BindingFlags.Public | BindingFlags.Static, System.Type.EmptyTypes);
            if (builder != null)
            {
                Engine.SceneBuilders[name] = (Action)builder.CreateDelegate(typeof(Action));
            }
        }
        Engine.LoadScene(scene);
        return new Host();
    }

    // Runs CommonValues' type initializer again: every value it holds starts from its initializer.
    // (Invoking the initializer through reflection does nothing once the type is set up.)
    private static void ResetCommonValues()
    {
        DynamicMethod reset = new DynamicMethod("ResetCommonValues", null, System.Type.EmptyTypes, typeof(CommonValues).Module, true);
        ILGenerator il = reset.GetILGenerator();
        il.Emit(OpCodes.Call, typeof(CommonValues).TypeInitializer);
        il.Emit(OpCodes.Ret);
        ((Action)reset.CreateDelegate(typeof(Action)))();
    }

    /// <summary>Carries out one typed command and returns what it prints.</summary>
    public string Do(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        try
        {
            switch (words[0])
            {
                case "load":
                    Load(words[1]);
                    return "";
                case "run":
                    Run(int.Parse(words[1]));
                    return "";
                case "click":
                    return Click(words[1]) ? "" : "no active, interactable button " + words[1];
                case "type":
                    return Type(words[1], words.Length > 2 ? words[2] : "") ? "" : "no active input field " + words[1];
                case "press":
                case "release":
                    Button(words[0] == "press", int.Parse(words[1]), words[2]);
                    return "";
                case "key":
                    Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words[2] == "down");
                    return "";
                case "touch":
                    return Touch(words[1], words[2] == "down") ? "" : "no active touch button " + words[1];
                case "tap":
                    Tap();
                    return "";
                case "show":
                    return Show();
                default:
                    return "commands: load SCENE, run N, click OBJECT, type OBJECT TEXT, press|release PLAYER C|Z, key KEY down|up, touch OBJECT down|up, tap, show, quit";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "cannot read '" + line.Trim() + "'";
        }
    }

    public void Load(string scene) => Engine.LoadScene(scene);

    public void Run(int frames) => Engine.Run(frames);

    /// <summary>Clicks an active, interactable Button by name (or by a path ending, "Panel/OkButton"),
    /// as the engine's event system would.</summary>
    public bool Click(string name)
    {
        Button button = Find<Button>(name, b => b.interactable && b.enabled);
        if (button == null)
        {
            return false;
        }
        Engine.Handle(button.onClick.Invoke, "onClick of " + name);
        Engine.Step();
        return true;
    }

    /// <summary>Types into an active input field, one character at a time.</summary>
    public bool Type(string name, string text)
    {
        InputField field = Find<InputField>(name, f => f.interactable);
        if (field == null)
        {
            return false;
        }
        foreach (char c in text)
        {
            Engine.Handle(() => field.text = field.text + c, "typing into " + name);
        }
        Engine.Step();
        return true;
    }

    /// <summary>Presses or releases button C or Z of a table controller; players count from 1.</summary>
    public void Button(bool press, int player, string button)
    {
        int index = button.ToUpperInvariant() == "C" ? 0 : button.ToUpperInvariant() == "Z" ? 1 : throw new FormatException();
        if (press)
        {
            CirCl.Press(player - 1, index);
        }
        else
        {
            CirCl.Release(player - 1, index);
        }
        Engine.Step();
    }

    public void Key(KeyCode key, bool down)
    {
        Engine.SetKey(key, down);
        Engine.Step();
    }

    /// <summary>Presses or lets go of an on-screen touch button (a TouchSupport object).</summary>
    public bool Touch(string name, bool down)
    {
        TouchSupport touch = Find<TouchSupport>(name, t => true);
        if (touch == null)
        {
            return false;
        }
        Engine.Handle(down ? touch.ClickDownGameObject : touch.ClickUpGameObject, "touch of " + name);
        Engine.Step();
        return true;
    }

    /// <summary>A touch on the screen for one frame.</summary>
    public void Tap()
    {
        Engine.TouchCount = 1;
        Engine.Step();
        Engine.TouchCount = 0;
    }

    /// <summary>The scene, the game state and every active Text that shows something, by name
    /// (with its parent's name where two share a name); new lines are shown as \n.</summary>
    public string Show()
    {
        List<Text> texts = new List<Text>();
        foreach (GameObject go in Engine.ActiveSceneObjects())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                texts.Add(text);
            }
        }
        StringBuilder output = new StringBuilder();
        output.Append("scene: ").Append(Engine.ActiveSceneName).Append('\n');
        output.Append("state: ").Append(CommonValues.getGameState()).Append('\n');
        foreach (Text text in texts)
        {
            string label = text.name;
            if (texts.Count(t => t.name == label) > 1 && text.transform.parent != null)
            {
                label = text.transform.parent.name + "/" + label;
            }
            output.Append(label).Append(": ").Append(text.text.Replace("\n", "\\n")).Append('\n');
        }
        return output.ToString().TrimEnd('\n');
    }

    /// <summary>The text an active Text of that name (or path ending) shows, or null.</summary>
    public string TextOf(string name) => Find<Text>(name, t => true)?.text;

    private static T Find<T>(string name, Func<T, bool> usable) where T : Component
    {
        foreach (GameObject go in Engine.ActiveSceneObjects())
        {
            T component = go.GetComponent<T>();
            if (component != null && usable(component) && PathEndsWith(go.transform, name))
            {
                return component;
            }
        }
        return null;
    }

    private static bool PathEndsWith(Transform t, string path)
    {
        string[] names = path.Split('/');
        for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
        {
            if (t == null || t.name != names[i])
            {
                return false;
            }
        }
        return true;
    }
}
