// Stand-in of the Unity engine: the host API (EngineHost), Time, Application, scenes, Screen, SystemInfo, Input, Debug, Assert, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// The host's side of the stand-in (not in Unity): what a player would do around the scripts.
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;
        public static string ResourcesPath { get; set; } = "Resources";
        static string persistent = Path.Combine(Path.GetTempPath(), "unity-standin");
        public static string PersistentDataPath { get => persistent; set { persistent = value; PlayerPrefs.Drop(); } }
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
        public static bool QuitRequested { get; internal set; }
        public static event Action<string, LogType> Logged;
        internal static void RaiseLogged(string msg, LogType t) => Logged?.Invoke(msg, t);
        public static void LoadLayers(string tagManagerPath) => LayerMask.Load(tagManagerPath);
        public static void RegisterScene(string name, Action build) => SceneLoader.scenes.Add((name, build));
        public static void RegisterPrefab(string resourcePath, Func<GameObject> build) => Resources.prefabs[resourcePath] = build;
        public static void MapHost(string host, int port) => WWW.hostMap[host.ToLowerInvariant()] = port;
        public static void Step() { WWW.AwaitInFlight(); Engine.Step(); }
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }
        public static void SetMouse(Vector3 screenPos, bool pressed) { Input.hostMouse = screenPos; Input.hostButtons[0] = pressed; }
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) Input.hostKeys.Add(key); else Input.hostKeys.Remove(key); }
        public static void Pause(bool paused) { foreach (var b in Engine.LiveBehaviours()) Engine.Call(b, "OnApplicationPause", paused); }
        public static bool ClickButton(string name)
        {
            foreach (var b in Engine.AllSceneObjects().Where(g => g.name == name && g.activeInHierarchy).SelectMany(g => g.comps.OfType<UI.Button>()))
                if (b.isActiveAndEnabled && b.IsInteractable()) { b.onClick.Invoke(); return true; }
            return false;
        }
        public static void Reset()
        {
            Engine.Reset(); SceneLoader.Reset(); Physics.Reset(); Resources.Reset(); Input.Reset(); Time.Reset(); PlayerPrefs.Drop();
            QuitRequested = false; Screen.width = 1280; Screen.height = 720; Time.timeScale = 1f;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        /// <summary>
        /// In this stub deltaTime is a fixed 1/30 second times timeScale, unlike Unity, where it is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        static float scale = 1f;
        public static float timeScale { get => scale; set { scale = value; deltaTime = EngineHost.FrameTime * value; } }
        internal static void Advance()
        {
            frameCount++;
            deltaTime = EngineHost.FrameTime * scale; time += deltaTime;
            // Here unscaledTime and realtimeSinceStartup both step by the same fixed frame time
            // and do not follow the wall clock, whereas Unity reads the real time.
            unscaledTime += EngineHost.FrameTime; realtimeSinceStartup += EngineHost.FrameTime;
        }
        internal static void Reset() { time = unscaledTime = realtimeSinceStartup = 0; frameCount = 0; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7,
        IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17, WSAPlayerX86 = 18, MetroPlayerX86 = 18,
        WSAPlayerX64 = 19, MetroPlayerX64 = 19, WSAPlayerARM = 20, MetroPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23
    }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French,
        German, Greek, Hebrew, Hugarian, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish,
        Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// This stub returns a fixed version string, whereas Unity returns the version set in the
        /// player settings.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// This stub only prints the URL, whereas Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.QuitRequested = true;
            foreach (var b in Engine.LiveBehaviours()) Engine.Call(b, "OnApplicationQuit");
        }
        public static int loadedLevel => SceneLoader.current;
        public static string loadedLevelName => SceneLoader.currentName;
        public static void LoadLevel(int index) => SceneLoader.Request(index, false);
        public static void LoadLevel(string name) => SceneLoader.Request(SceneLoader.IndexOf(name), false, name);
        public static void LoadLevelAdditive(int index) => SceneLoader.Request(index, true);
        public static void LoadLevelAdditive(string name) => SceneLoader.Request(SceneLoader.IndexOf(name), true, name);
    }

    // Scenes are builders the host registers in build order; a load happens at the end of the frame.
    internal static class SceneLoader
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int current = -1; internal static string currentName = "";
        internal static (int index, bool additive)? pending;
        internal static int IndexOf(string name) => scenes.FindIndex(s => s.name == name);
        internal static void Request(int index, bool additive, string name = null)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError($"Scene '{name ?? index.ToString()}' couldn't be loaded because it has not been added to the build settings."); return; }
            pending = (index, additive);
        }
        internal static void ProcessPending()
        {
            if (!pending.HasValue) return;
            var (index, additive) = pending.Value; pending = null;
            if (!additive)
            {
                foreach (var r in Engine.roots.ToList()) if (!r.dontDestroy && !r.asset) Engine.DestroyNow(r);
                current = index; currentName = scenes[index].name;
            }
            var before = new HashSet<GameObject>(Engine.roots);
            Engine.building++;
            try { scenes[index].build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.building--; }
            foreach (var r in Engine.roots.ToList()) Engine.Refresh(r);
            foreach (var b in Engine.LiveBehaviours().Where(b => !before.Contains(b.transform.root.gameObject) || !additive)) Engine.Call(b, "OnLevelWasLoaded", index);
        }
        internal static void Reset() { scenes.Clear(); current = -1; currentName = ""; pending = null; }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        /// <summary>
        /// This stub gives a fixed 96, whereas Unity reports the display's DPI, or 0 when it can't
        /// tell.
        /// </summary>
        public static float dpi => 96f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = -2;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
        /// <summary>
        /// This stub gives a fixed model name, unlike Unity, which reports the device's own model.
        /// </summary>
        public static string deviceModel => "Desktop PC";
        // Stable for a profile folder: made once and kept there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Menu = 319, Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
    public struct Touch { public Vector2 position, deltaPosition; }
    public class Gyroscope { public bool enabled { get; set; } }

    // A device stand-in: the host sets the state; edges hold for the one frame after a change.
    public static class Input
    {
        internal static Vector3 hostMouse; internal static readonly bool[] hostButtons = new bool[3];
        internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        static Vector3 mouse; static readonly bool[] now = new bool[3], down = new bool[3], up = new bool[3];
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly Gyroscope gyroscope = new Gyroscope();
        internal static void NextFrame()
        {
            mouse = hostMouse;
            for (int i = 0; i < 3; i++) { down[i] = hostButtons[i] && !now[i]; up[i] = !hostButtons[i] && now[i]; now[i] = hostButtons[i]; }
            keysDown = new HashSet<KeyCode>(hostKeys.Except(keys)); keysUp = new HashSet<KeyCode>(keys.Except(hostKeys)); keys = new HashSet<KeyCode>(hostKeys);
        }
        internal static void Reset() { hostMouse = mouse = Vector3.zero; Array.Clear(hostButtons); Array.Clear(now); Array.Clear(down); Array.Clear(up); hostKeys.Clear(); keys.Clear(); keysDown.Clear(); keysUp.Clear(); }
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int b) => b >= 0 && b < 3 && now[b];
        public static bool GetMouseButtonDown(int b) => b >= 0 && b < 3 && down[b];
        public static bool GetMouseButtonUp(int b) => b >= 0 && b < 3 && up[b];
        public static bool GetKey(KeyCode k) => keys.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static bool GetKeyUp(KeyCode k) => keysUp.Contains(k);
        public static int touchCount => 0;
        public static Touch GetTouch(int i) => throw new ArgumentException("Index out of bounds.");
        public static Gyroscope gyro => gyroscope;
    }

    public static class Debug
    {
        static void Write(LogType t, string label, object m)
        {
            var s = m?.ToString() ?? "Null";
            Console.WriteLine($"[{label}] {s}");
            EngineHost.RaiseLogged(s, t);
        }
        public static void Log(object message) => Write(LogType.Log, "Log", message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, "Warning", message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, "Error", message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Write(LogType.Exception, "Exception", e);
        public static void LogException(Exception e, Object context) => LogException(e);
        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub, whereas in Unity they draw in the
        /// editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    // Kept in a file under the persistent data path, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        internal static void Drop() => prefs = null;
        static Dictionary<string, object> P
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t'); if (p.Length != 3) continue;
                        var k = Uri.UnescapeDataString(p[1]); var v = Uri.UnescapeDataString(p[2]);
                        var inv = System.Globalization.CultureInfo.InvariantCulture;
                        prefs[k] = p[0] == "i" ? int.Parse(v, inv) : p[0] == "f" ? float.Parse(v, inv) : (object)v;
                    }
                return prefs;
            }
        }
        /// <summary>
        /// This stub rewrites the whole file on every set, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v) { P[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => P.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static void DeleteKey(string key) { if (P.Remove(key)) Save(); }
        public static void DeleteAll() { P.Clear(); Save(); }
        public static void Save()
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            File.WriteAllLines(FilePath, P.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", inv) : Convert.ToString(kv.Value, inv))));
        }
    }
}

namespace UnityEngine.Assertions
{
    /// Unity's assertions are compiled out of a release player; only the switch is read.
    public static class Assert { public static bool raiseExceptions = true; }
}
