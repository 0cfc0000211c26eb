// Stand-in for the engine's services (UnityEngine): Time, Input, Debug, Camera, Handheld, PlayerPrefs, Resources, TextAsset, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>A fixed-step clock that moves only when the host steps a frame.</summary>
    public static class Time
    {
        internal static double _time;
        private static float _deltaTime;
        private static int _frameCount;
        public static float time { get { return (float)_time; } }
        public static float deltaTime { get { return _deltaTime; } }
        public static int frameCount { get { return _frameCount; } }

        internal static void Advance(float dt)
        {
            _time += dt;
            _deltaTime = dt;
            _frameCount++;
        }

        internal static void Reset() { _time = 0; _deltaTime = 0f; _frameCount = 0; }
    }

    /// <summary>The pointer, set by the host. Down is true during the one frame after the press.</summary>
    public static class Input
    {
        static bool _held, _prevHeld, _down;
        private static Vector3 _mousePosition;
        public static Vector3 mousePosition { get { return _mousePosition; } }

        /// <summary>Host setter: pointer held or not, at a screen position.</summary>
        public static void SetMouse(bool held, Vector3 position) { _held = held; _mousePosition = position; }
        public static bool GetMouseButton(int button) => button == 0 && _held;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;

        internal static void NewFrame() { _down = _held && !_prevHeld; _prevHeld = _held; }
        internal static void Reset() { _held = _prevHeld = _down = false; _mousePosition = Vector3.zero; }
    }

    /// <summary>Console output; silent unless the environment variable ENGINE_LOG is set (then to stderr), so stdout stays the game's.</summary>
    public static class Debug
    {
        static readonly bool _on = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ENGINE_LOG"));

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("warning: ", message);
        public static void LogError(object message) => Write("error: ", message);
        /// <summary>Nothing is drawn.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }

        static void Write(string kind, object message) { if (_on) Console.Error.WriteLine(kind + message); }
    }

    /// <summary>A camera; it renders nothing.</summary>
    public class Camera : Behaviour
    {
        public float aspect = 0.5625f;

        /// <summary>The enabled camera on the first active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in EngineCore.Objects)
                    if (!g._destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        var c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
    }

    /// <summary>Vibration: nothing happens here.</summary>
    public static class Handheld
    {
        public static void Vibrate() { }
    }

    /// <summary>Key/value store kept in memory, loaded lazily from the JSON file FilePath and written there by Save.</summary>
    public static class PlayerPrefs
    {
        internal sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
        static string _path = "prefs.json";
        static Store _store;

        /// <summary>The file the prefs live in; setting it forgets what is in memory.</summary>
        public static string FilePath { get => _path; set { _path = value; _store = null; } }
        static Store S => _store ??= Load();

        static Store Load()
        {
            try
            {
                if (File.Exists(_path)) return JsonSerializer.Deserialize<Store>(File.ReadAllText(_path), Options) ?? new Store();
            }
            catch (Exception e) { Debug.LogWarning($"PlayerPrefs: unreadable {_path}: {e.Message}"); }
            return new Store();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return S.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return S.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return S.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { DeleteKey(key); S.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); S.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); S.strings[key] = value; }
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteKey(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
        public static void DeleteAll() => _store = new Store();

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(_path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(_path, JsonSerializer.Serialize(S, Options));
        }
    }

    /// <summary>Text file asset.</summary>
    public class TextAsset : Object
    {
        private readonly string _text;
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
    }

    /// <summary>Assets by name from the Resources folder next to the program.</summary>
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>TextAsset: Root/name.txt. A ScriptableObject type: Root/name.json, its keys filling T's public
        /// fields. Null when the file is missing.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Root, path);
            if (typeof(T) == typeof(TextAsset))
                return File.Exists(file + ".txt") ? (T)(Object)new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) } : null;
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T)) || !File.Exists(file + ".json")) return null;
            var asset = ScriptableObject.CreateInstance(typeof(T));
            asset.name = Path.GetFileName(path);
            var options = new JsonSerializerOptions { IncludeFields = true };
            using (var doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var f = typeof(T).GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                    if (f != null) f.SetValue(asset, p.Value.Deserialize(f.FieldType, options));
                }
            return (T)(Object)asset;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private string _name;
        public string name { get { return _name; } internal set { _name = value; } }
    }

    /// <summary>Scenes are builders registered by the host; loading one destroys what is not kept and builds it again.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static string _active = "", _pending;

        public static void RegisterScene(string name, Action build) => _builders[name] = build;
        public static Scene GetActiveScene() => new Scene { name = _active };

        /// <summary>Loads at the end of the current (or next) frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!_builders.ContainsKey(sceneName)) throw new ArgumentException($"Scene '{sceneName}' is not registered.");
            _pending = sceneName;
        }

        /// <summary>Host: makes the scene active and runs its builder now.</summary>
        public static void LoadSceneNow(string sceneName)
        {
            Action build;
            if (!_builders.TryGetValue(sceneName, out build)) throw new ArgumentException($"Scene '{sceneName}' is not registered.");
            _active = sceneName;
            build();
        }

        /// <summary>End of frame: destroys every root not kept by DontDestroyOnLoad (OnDisable/OnDestroy run), then builds.</summary>
        internal static void LoadPending()
        {
            if (_pending == null) return;
            string name = _pending;
            _pending = null;
            foreach (var g in EngineCore.Objects.ToArray())
                if (!g._destroyed && g._transform._parent == null && !g._keep) EngineCore.DestroyNow(g);
            LoadSceneNow(name);
        }

        internal static void Clear() { _pending = null; _active = ""; }
    }
}
