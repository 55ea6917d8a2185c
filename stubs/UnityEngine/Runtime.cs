// Stand-in for the Unity engine (UnityEngine): Time, Screen, Application, PlayerPrefs, Debug and Logger,
// RemoteSettings, Resources and TextAsset, and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Time
    {
        private static float timeField, unscaledField, deltaField, unscaledDeltaField;
        private static int frames;
        public static float timeScale { get; set; } = 1f;
        public static float time => timeField;
        /// <summary>
        /// Gives the same value as time and is never set back when a scene loads, unlike Unity,
        /// where it counts from the latest level load.
        /// </summary>
        public static float timeSinceLevelLoad => timeField;
        public static float unscaledTime => unscaledField;
        /// <summary>
        /// Sums the steps passed to Advance rather than reading the wall clock at the call, unlike
        /// Unity, where it keeps moving within a frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledField;
        public static float deltaTime => deltaField;
        public static float unscaledDeltaTime => unscaledDeltaField;
        /// <summary>
        /// Returns the raw scaled step with no smoothing, unlike Unity, which smooths it over
        /// recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaField;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Follows time frame by frame rather than advancing in fixedDeltaTime steps as Unity's
        /// physics clock does.
        /// </summary>
        public static float fixedTime => timeField;
        public static int frameCount => frames;
        internal static void Advance(float dt)
        {
            frames++;
            unscaledDeltaField = dt; deltaField = dt * timeScale;
            unscaledField += dt; timeField += deltaField;
        }
        // The frame count goes on across Reset: the game's statics outlive it, and those stamped with a frame
        // (DPInput's touches) must not take a new frame for one already seen.
        internal static void Reset() { timeField = unscaledField = deltaField = unscaledDeltaField = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public partial struct Resolution { public int width, height, refreshRate; }

    public static partial class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get; set; } = 160f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// The refresh rate is fixed at 60 in this stub, whatever the display reports in Unity.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset() { width = 1024; height = 768; orientation = ScreenOrientation.LandscapeLeft; }
    }

    public static partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, tvOS = 31 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Action lowMemory;
        internal static void RaiseLog(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); logMessageReceivedThreaded?.Invoke(message, stack, type); }

        private static string persistentPath;
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null) { persistentPath = Path.Combine(Path.GetTempPath(), "engine-standin-" + Environment.ProcessId); Directory.CreateDirectory(persistentPath); }
                return persistentPath;
            }
        }
        /// <summary>
        /// Points at the same folder as persistentDataPath, so files written to either one are
        /// mixed together, unlike Unity, which gives a separate cache folder.
        /// </summary>
        public static string temporaryCachePath => persistentDataPath;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Both values are fixed in this stub: Unity reports true when running in the editor, and
        /// isFocused changes when the player gains or loses focus.
        /// </summary>
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string identifier { get; set; } = "com.example.candyfactory";
        public static string bundleIdentifier => identifier;
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Candy Factory";
        public static string companyName { get; set; } = "Company";
        public static string unityVersion => "2019.4.0f1";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Only writes a log line in this stub; Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() { EngineHost.quitRequested = true; quitting?.Invoke(); Debug.Log("Application.Quit"); }
        /// <summary>
        /// The exit code is ignored here, unlike Unity, which ends the process with that code.
        /// </summary>
        public static void Quit(int exitCode) => Quit();

        public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        public static bool isLoadingLevel => false;
        public static int levelCount => SceneManagement.SceneManager.sceneCountInBuildSettings;
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static void LoadLevelAdditive(string name) => SceneManagement.SceneManager.LoadScene(name, SceneManagement.LoadSceneMode.Additive);
        public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
        public static AsyncOperation LoadLevelAsync(int index) => SceneManagement.SceneManager.LoadSceneAsync(index);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive);
        public static bool UnloadLevel(string name) => SceneManagement.SceneManager.UnloadScene(name);

        internal static void Reset()
        {
            platform = RuntimePlatform.Android; systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; targetFrameRate = -1;
            logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null;
            // A worker thread of the game may still be writing there: the deletion is tried again until it is done.
            for (var tries = 0; persistentPath != null && Directory.Exists(persistentPath); tries++)
                try { Directory.Delete(persistentPath, true); }
                catch (IOException) when (tries < 50) { System.Threading.Thread.Sleep(10); }
            persistentPath = null;
        }
    }

    public static partial class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Values live only in the dictionary for the life of the process, so Save does nothing and
        /// nothing outlasts a run, unlike Unity, which writes PlayerPrefs to disk.
        /// </summary>
        public static void Save() { }
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    internal sealed partial class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            var message = args == null || args.Length == 0 ? format : string.Format(format, args);
            Console.WriteLine(logType == LogType.Log ? message : $"[{logType}] {message}");
            // Listeners get an empty stack trace for ordinary messages in this stub, where Unity
            // usually passes one. The threaded event is raised at once on the calling thread,
            // right after the main one.
            Application.RaiseLog(message, "", logType);
        }
        public void LogException(Exception exception, Object context)
        {
            Console.WriteLine($"[Exception] {exception}");
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public partial class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public bool IsLogTypeAllowed(LogType logType) => logEnabled && (logType == LogType.Exception || logType <= filterLogType);
        private static string Text(object message) => message == null ? "Null" : message.ToString();
        public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Text(message)); }
        public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Text(message)); }
        public void Log(LogType logType, string tag, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}: {1}", tag, Text(message)); }
        public void Log(LogType logType, string tag, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}: {1}", tag, Text(message)); }
        public void Log(object message) => Log(LogType.Log, message);
        public void Log(string tag, object message) => Log(LogType.Log, tag, message);
        /// <summary>
        /// The context argument is dropped on this overload and the two overloads below it, so the
        /// handler always receives null.
        /// </summary>
        public void Log(string tag, object message, Object context) => Log(LogType.Log, tag, message);
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag, message);
        public void LogWarning(string tag, object message, Object context) => Log(LogType.Warning, tag, message);
        public void LogError(string tag, object message) => Log(LogType.Error, tag, message);
        public void LogError(string tag, object message, Object context) => Log(LogType.Error, tag, message);
        public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception) { if (logEnabled) logHandler.LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    public static partial class Debug
    {
        private static readonly Logger defaultLogger = new Logger(new ConsoleLogHandler());
        public static ILogger unityLogger => defaultLogger;
        public static ILogger logger => defaultLogger;
        public static bool isDebugBuild => true;
        public static void Log(object message) => defaultLogger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => defaultLogger.Log(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => defaultLogger.LogFormat(LogType.Log, format, args);
        public static void LogWarning(object message) => defaultLogger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => defaultLogger.Log(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => defaultLogger.LogFormat(LogType.Warning, format, args);
        public static void LogError(object message) => defaultLogger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => defaultLogger.Log(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => defaultLogger.LogFormat(LogType.Error, format, args);
        public static void LogException(Exception exception) => defaultLogger.LogException(exception, null);
        public static void LogException(Exception exception, Object context) => defaultLogger.LogException(exception, context);
        public static void LogAssertion(object message) => defaultLogger.Log(LogType.Assert, message);
        public static void Assert(bool condition) { if (!condition) defaultLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) defaultLogger.Log(LogType.Assert, message); }
        /// <summary>
        /// DrawLine and DrawRay have empty bodies in this stub; in Unity they draw lines in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        /// <summary>
        /// Does nothing here, unlike Unity, where it pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static partial class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        /// <summary>
        /// Values come only from SetValue, and ForceUpdate raises Updated at once, unlike Unity,
        /// which fetches the settings from its remote service.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static bool GetBool(string key) => GetBool(key, false);
        public static bool GetBool(string key, bool defaultValue) => values.TryGetValue(key, out var v) ? Convert.ToBoolean(v) : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
        public static int GetCount() => values.Count;
        public static string[] GetKeys() => values.Keys.ToArray();
        public static void ForceUpdate() => Updated?.Invoke();
        internal static void SetValue(string key, object value) => values[key] = value;
        internal static void Reset() { values.Clear(); Updated = null; }
    }

    public partial class TextAsset : Object
    {
        private readonly string textField;
        private readonly byte[] bytesField;
        public TextAsset() : this("") { }
        public TextAsset(string text) { textField = text; bytesField = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { bytesField = bytes; textField = System.Text.Encoding.UTF8.GetString(bytes); }
        public string text => textField;
        public byte[] bytes => bytesField;
        public override string ToString() => textField;
    }

    public static partial class Resources
    {
        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            var prefab = EngineHost.LoadPrefab(path);
            if (prefab == null) return null;
            if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
            return prefab.GetComponent(type);
        }
        /// <summary>
        /// Returns at most the one object found by Load at that path, unlike Unity, which loads
        /// every matching asset in the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { var o = Load<T>(path); return o == null ? new T[0] : new[] { o }; }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest();
            EngineHost.AtNextFrame(() => { req.assetField = Load(path, type); req.Complete(); });
            return req;
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); EngineHost.AtNextFrame(op.Complete); return op; }
        /// <summary>
        /// Has an empty body, so the asset is never freed, unlike Unity, which unloads it from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        /// <summary>The engine's built-in assets (fonts...) are blank placeholders named by their path.</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object { var o = (T)Activator.CreateInstance(typeof(T), true); o.name = path; return o; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed partial class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed partial class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed partial class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed partial class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed partial class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed partial class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { public RuntimeInitializeOnLoadMethodAttribute() { } public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType t) { } }
    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1 }
    [AttributeUsage(AttributeTargets.Field)] public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
