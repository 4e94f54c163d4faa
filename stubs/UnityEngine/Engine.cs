// Stand-in for Unity's engine services: Time, Input, Screen, PlayerPrefs (kept in a file),
// Application, Debug, Resources, SystemInfo and the attributes the scripts use. What a device or a
// scene would supply (touches, tilt, screen size, the data folder, reachability, resources) is set
// by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None, Space, UpArrow, DownArrow, RightArrow, LeftArrow, A, D, S, W, LeftShift, LeftControl, LeftAlt, Mouse0, Mouse1, Mouse2 }

    /// <summary>Input as the host sets it for the coming frames.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Vector3 acceleration;
        public static Vector3 mousePosition;
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();
        public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseButtonsUp.Contains(button); }

        internal static void Reset()
        {
            touches = new Touch[0];
            acceleration = mousePosition = Vector3.zero;
            mouseButtons.Clear(); mouseButtonsDown.Clear(); mouseButtonsUp.Clear();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    /// <summary>Kept as "key\tkind\tvalue" lines in PlayerPrefs.txt under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                values = new Dictionary<string, object>();
                loadedFrom = FilePath;
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split(new[] { '\t' }, 3);
                        if (p.Length < 3) continue;
                        values[p[0]] = p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : p[1] == "i" ? (object)int.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
                    }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set rewrites the whole file at once. Unity keeps changes in memory until Save
            // is called or the application quits.
            Save();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values)
                lines.Add(kv.Key + "\t" + (kv.Value is float ? "f" : kv.Value is int ? "i" : "s") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static float GetFloat(string key, float defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value); }

        internal static void Reset() { values = null; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Log }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-data");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName { get; private set; } = string.Empty;

        /// <summary>No scene files exist: the level's name is recorded and the host builds its scene.</summary>
        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Debug.Log("Application.LoadLevel: " + name);
        }

        /// <summary>
        /// This only logs and the program keeps running, whereas Unity closes the player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        internal static void Raise(string message, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(message, Environment.StackTrace, type);
        }

        internal static void Reset()
        {
            loadedLevelName = string.Empty;
            logMessageReceived = null;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class Debug
    {
        /// <summary>Set false to keep the console quiet; logMessageReceived is raised either way.</summary>
        public static bool writeToConsole = true;

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            if (writeToConsole) Console.WriteLine(text);
            Application.Raise(text, type);
        }
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogError(object message) { Write(message, LogType.Error); }
    }

    /// <summary>Returns what the host registered under a path (EngineHost.Register).</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static Object Load(string path) { Object o; return registered.TryGetValue(path, out o) ? o : null; }
    }

    public enum DeviceType { Handheld }

    public static class SystemInfo
    {
        public static string deviceModel = "Stand-in device";
        public static DeviceType deviceType = DeviceType.Handheld;
        public static string graphicsDeviceName = "Stand-in GPU";
        public static int graphicsMemorySize = 512;
        public static string operatingSystem = Environment.OSVersion.ToString();
        public static int systemMemorySize = 2048;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The constructor keeps no type, so nothing here adds the required component, whereas Unity
    /// adds it when a script carrying this attribute is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
