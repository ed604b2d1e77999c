// Unity stand-in: time, logging, application paths and scene loading, PlayerPrefs, Resources, input,
// screen, yield instructions and WWW. No wall clock: time moves only with Engine's frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static float scale = 1;
        internal static bool inFixedStep;
        public const float frameTime = 1f / 60;
        /// <summary>
        /// Advances a fixed 1/60 s per frame times timeScale, not the measured frame time as in
        /// Unity. Inside a fixed step it gives fixedDeltaTime instead.
        /// </summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameTime * scale; } }
        /// <summary>
        /// Always 0.02 and has no setter, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get { return scale; } set { scale = value; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>
        /// A writable field here, unlike Unity's read-only persistentDataPath property.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "domino-save");
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string loadedLevelName { get { return Engine.LoadedLevel; } }
        public static void LoadLevel(string name) { Engine.RequestLevel(name); }
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    // Kept as JSON in a file of the persistent folder.
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        /// <summary>
        /// Every get and set reads the whole file again, and each set writes it at once. No Save
        /// call is needed, unlike Unity, which writes prefs to disk on Save or on quit.
        /// </summary>
        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
        }

        static void Write(string key, string value)
        {
            var all = Read();
            all[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static void SetInt(string key, int value) { Write(key, value.ToString()); }
        public static string GetString(string key) { return Read().TryGetValue(key, out string v) ? v : ""; }
        public static void SetString(string key, string value) { Write(key, value); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = FindFile(path);
                return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
            }
            GameObject prefab = Engine.Prefab(path);
            if (prefab == null) return null;
            if (typeof(T) == typeof(GameObject)) return prefab as T;
            return prefab.GetComponent(typeof(T)) as T;
        }

        // A resource is named without its extension.
        internal static string FindFile(string path)
        {
            string dir = Path.Combine(Application.dataPath, "Resources");
            string exact = Path.Combine(dir, path);
            if (File.Exists(exact)) return exact;
            string folder = Path.GetDirectoryName(exact);
            if (!Directory.Exists(folder)) return null;
            foreach (var f in Directory.GetFiles(folder, Path.GetFileName(path) + ".*")) return f;
            return null;
        }
    }

    public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed writable fields, unlike Unity, where width and height are read-only and follow the
        /// window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate : YieldInstruction { }

    // A real HTTP GET; a coroutine that yields it resumes once it has finished.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<string> request;

        public WWW(string url) { request = client.GetStringAsync(url); }

        internal void Wait()
        {
            try { request.Wait(); } catch (AggregateException) { }
        }

        public string text { get { Wait(); return request.IsCompletedSuccessfully ? request.Result : ""; } }
        public string error
        {
            get
            {
                Wait();
                return request.IsCompletedSuccessfully ? null : request.Exception?.InnerException?.Message ?? "failed";
            }
        }
    }
}
