// Stand-in for the Unity engine's static services: Application (paths, platform, level loading),
// Time, Input, Debug, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath = string.Empty;
        /// <summary>
        /// This stays LinuxPlayer unless something sets it, whereas Unity reports the platform that
        /// is actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(string name)
        {
            EngineHost.LoadLevel(name);
        }

        /// <summary>By index in the host's scene list; an index past its end is logged and nothing loads.</summary>
        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= EngineHost.Scenes.Length)
            {
                Debug.LogError("Level " + index + " is not in the scene list");
                return;
            }
            EngineHost.LoadLevel(EngineHost.Scenes[index]);
        }
    }

    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)now; } }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool button, wasButton;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always read false, whereas Unity
        /// reports them too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Input.button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Input.button && !wasButton; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !Input.button && wasButton; }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Write("LOG", message); }
        public static void LogError(object message) { EngineHost.Write("ERROR", message); }
    }

    /// <summary>Kept in PlayerPrefs.txt beside the data folder, a "key=value" line each, written at once.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _path;

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.dataPath, "..", "PlayerPrefs.txt");
                if (_values == null || _path != path)
                {
                    _path = path;
                    _values = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each Set rewrites the whole file at once, whereas Unity writes PlayerPrefs to disk
            // on Save or when the application quits.
            Save();
        }

        public static void SetFloat(string key, float value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static void Save()
        {
            Dictionary<string, string> values = Values;
            File.WriteAllLines(_path, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>Reads the built-in Resources folder: a .txt or .xml file gives a TextAsset, a .prefab file a prefab.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            Object asset;
            if (Loaded.TryGetValue(path, out asset) && asset != null) return asset;
            string file = Path.Combine(root, path);
            if (File.Exists(file + ".prefab")) asset = Prefab.Parse(File.ReadAllLines(file + ".prefab"));
            else if (File.Exists(file + ".txt")) asset = new TextAsset { name = path, bytes = File.ReadAllBytes(file + ".txt") };
            else if (File.Exists(file + ".xml")) asset = new TextAsset { name = path, bytes = File.ReadAllBytes(file + ".xml") };
            else return null;
            return Loaded[path] = asset;
        }

        /// <summary>Every live object of the type, prefabs and inactive ones included.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.TypedArray(type, EngineHost.AllObjects().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)));
        }
    }
}
