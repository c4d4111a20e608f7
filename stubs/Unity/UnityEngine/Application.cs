// Plain stand-in for Unity's engine (UnityEngine): Application, RuntimePlatform, Debug (to the
// console), PlayerPrefs (kept in <persistentDataPath>/PlayerPrefs.txt), Time and Random.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor, WindowsEditor, OSXWebPlayer, WindowsWebPlayer, Android, IPhonePlayer, WindowsPlayer
    }

    /// <summary>Settable by the host, which plays Unity's player.</summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static string dataPath { get; set; } = Environment.CurrentDirectory;
        public static string streamingAssetsPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "StreamingAssets");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityPersistentData");
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Set by Quit; the host's loop ends on it.</summary>
        public static bool isQuitting { get; set; }

        public static void Quit() { isQuitting = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Time
    {
        internal static float _delta;

        /// <summary>
        /// Stays 0 until the host sets _delta, whereas Unity measures each frame.
        /// </summary>
        public static float deltaTime { get { return _delta; } }
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        /// <summary>min inclusive, max exclusive (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    /// <summary>Keys kept in <persistentDataPath>/PlayerPrefs.txt, one "type&lt;TAB&gt;key&lt;TAB&gt;value" a
    /// line (I = int, S = string; tab, newline and backslash escaped), written on every change and
    /// reread when persistentDataPath changes.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, KeyValuePair<char, string>> data = new Dictionary<string, KeyValuePair<char, string>>();
        private static string loadedFrom;

        private static string FilePath
        {
            get { return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, KeyValuePair<char, string>> Data
        {
            get
            {
                string path = FilePath;
                // Unity's PlayerPrefs do not follow persistentDataPath, but here a change of that
                // path clears the keys held in memory and loads the file at the new path, so keys
                // set under the old path are no longer seen.
                if (path == loadedFrom) return data;
                loadedFrom = path;
                data.Clear();
                if (path != null && File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3 && parts[0].Length == 1)
                            data[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                    }
                }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            KeyValuePair<char, string> v;
            return Data.TryGetValue(key, out v) && v.Key == 'I' ? int.Parse(v.Value) : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, 'I', value.ToString()); }

        private static void Set(string key, char type, string value)
        {
            Data[key] = new KeyValuePair<char, string>(type, value);
            Save();
        }

        public static void Save()
        {
            string path = FilePath;
            Dictionary<string, KeyValuePair<char, string>> d = Data;
            // With persistentDataPath null or empty nothing is written and the keys live only in
            // memory, whereas Unity always has a store.
            if (path == null) return;
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> e in d)
                sb.Append(e.Value.Key).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    c = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
