// Stand-in for Unity's Time, Input, Debug, Screen, Application and PlayerPrefs (not Unity's code).
// The host sets the screen, the save folder and the version, queues input, and reads the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Grows only by the steps passed to Advance, never by wall-clock time, unlike Unity's.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly List<Touch> queuedTouches = new List<Touch>();
        static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
        static readonly HashSet<int> queuedButtons = new HashSet<int>();
        static Touch[] frameTouches = new Touch[0];
        static HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
        static HashSet<int> frameButtons = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        public static Touch[] touches => frameTouches.ToArray();

        public static int touchCount => frameTouches.Length;

        public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key);

        public static bool GetMouseButtonDown(int button) => frameButtons.Contains(button);

        internal static void QueueTouch(Vector2 position) => queuedTouches.Add(new Touch { position = position, phase = TouchPhase.Began });

        internal static void QueueKey(KeyCode key) => queuedKeys.Add(key);

        internal static void QueueMouseDown(int button) => queuedButtons.Add(button);

        internal static void BeginFrame()
        {
            frameTouches = queuedTouches.ToArray();
            frameKeys = new HashSet<KeyCode>(queuedKeys);
            frameButtons = new HashSet<int>(queuedButtons);
            queuedTouches.Clear();
            queuedKeys.Clear();
            queuedButtons.Clear();
        }

        internal static void EndFrame()
        {
            frameTouches = new Touch[0];
            frameKeys.Clear();
            frameButtons.Clear();
        }

        internal static void Reset()
        {
            queuedTouches.Clear();
            queuedKeys.Clear();
            queuedButtons.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        internal static readonly List<string> errors = new List<string>();
        /// <summary>Messages are dropped; errors and exceptions are kept for Host.Errors.</summary>
        public static void Log(object message) { }

        public static void LogError(object message)
        {
            errors.Add(Convert.ToString(message));
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            errors.Add(exception.ToString());
            Console.Error.WriteLine("Exception: " + exception);
        }

        public static void Assert(bool condition, string message = null)
        {
            if (!condition) LogError("Assertion failed" + (message == null ? "" : ": " + message));
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get; internal set; } = 420;

        /// <summary>
        /// The fullscreen flag is ignored here, while Unity also switches the window mode with it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        internal static readonly List<string> openedUrls = new List<string>();
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "game-save");
        public static string dataPath => Path.Combine(persistentDataPath, "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string version { get; internal set; } = "2.3";

        /// <summary>
        /// Nothing is opened, unlike Unity; the address is only recorded in openedUrls.
        /// </summary>
        public static void OpenURL(string url) => openedUrls.Add(url);

        /// <summary>
        /// Unlike Unity's player, the program keeps running: OnApplicationQuit is sent and the
        /// prefs are saved, and later calls return at once while quitting stays set.
        /// </summary>
        public static void Quit()
        {
            if (Engine.quitting) return;
            Engine.quitting = true;
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Keys live in the file "PlayerPrefs.json" in the save folder: read on first use, written by
    /// Save() and at quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        internal static void Forget() => values = null;
    }
}
