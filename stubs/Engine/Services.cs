// Stand-in for the engine's small services: time, input, saved preferences, the log and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SceneEngine = StandIn.Engine;

namespace UnityEngine
{
    /// <summary>Every frame is one fixed step of 0.02 s.</summary>
    public static class Time
    {
        public static float deltaTime => SceneEngine.FixedStep;
        public static float fixedDeltaTime => SceneEngine.FixedStep;
        public static float time => SceneEngine.frame * SceneEngine.FixedStep;
        /// <summary>The frame now running; between frames, the last one run.</summary>
        public static int frameCount => SceneEngine.frame;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>Keys and touches as the host sets them.</summary>
    public static class Input
    {
        public static int touchCount => SceneEngine.TouchCount;
        public static bool GetKey(KeyCode key) => SceneEngine.keys.Contains(key);
    }

    /// <summary>Strings kept in a file (its path set by the host), so they outlast a restart.</summary>
    public static class PlayerPrefs
    {
        internal static string path;
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal static void Open(string file)
        {
            path = file;
            values.Clear();
            if (file != null && File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
            }
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void SetString(string key, string value)
        {
            // Every set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save or quit.
            values[key] = value ?? "";
            Save();
        }

        public static void Save()
        {
            if (path == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in values)
            {
                text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            }
            File.WriteAllText(path, text.ToString(), Encoding.UTF8);
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");

        private static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    b.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
                }
                else
                {
                    b.Append(s[i]);
                }
            }
            return b.ToString();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        /// <summary>
        /// Errors go to standard error and logs and warnings to standard output; nothing reaches an
        /// in-game console as in Unity.
        /// </summary>
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>The scene's place in the host's list of scene names, or -1.</summary>
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => SceneEngine.RequestScene(sceneName);

        public static Scene GetActiveScene() => new Scene
        {
            name = SceneEngine.activeScene,
            buildIndex = Array.IndexOf(SceneEngine.SceneNames, SceneEngine.activeScene)
        };
    }
}
