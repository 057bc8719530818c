// Stand-in for UnityEngine.Time, Application, Debug, LayerMask, PlayerPrefs, Resources, TextAsset (Unity engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float timeField, unscaledField, realField, dt, udt, fixedTimeField;
        internal static bool inFixed;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        public static float time => inFixed ? fixedTimeField : timeField;
        public static float unscaledTime => unscaledField;
        public static float realtimeSinceStartup => realField;

        internal static void Reset()
        {
            timeField = unscaledField = realField = dt = udt = fixedTimeField = 0; inFixed = false;
            timeScale = 1f; fixedDeltaTime = 0.02f; maximumDeltaTime = 0.3333333f; frameCount = 0;
        }
        internal static void BeginFrame(float step)
        {
            frameCount++;
            udt = step; unscaledField += step; realField += step;
            dt = Math.Min(step, maximumDeltaTime) * timeScale;
            timeField += dt;
        }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>
        /// Always false in this stub, even where Unity would report running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static string streamingAssetsPath => EngineHost.StreamingAssetsPath;
        public static string dataPath => EngineHost.DataPath;
        public static string unityVersion => "2019.4.0f1";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static event Action onBeforeRender;
        public static event Action quitting;
        public static event LogCallback logMessageReceived;
        public static readonly List<string> OpenedUrls = new List<string>();

        internal static void Reset() { onBeforeRender = null; quitting = null; logMessageReceived = null; OpenedUrls.Clear(); targetFrameRate = -1; backgroundLoadingPriority = ThreadPriority.BelowNormal; }
        internal static void RaiseBeforeRender() => EngineHost.Raise(onBeforeRender);
        internal static void RaiseLog(string msg, string trace, LogType type) => logMessageReceived?.Invoke(msg, trace, type);

        /// <summary>
        /// Records and logs the URL instead of opening it, as Unity does.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.QuitRequested = true;
            EngineHost.SendToAll("OnApplicationQuit");
            EngineHost.Raise(quitting);
        }
    }

    public static class Debug
    {
        static void Write(LogType type, string msg)
        {
            string line = type == LogType.Log ? msg : type + ": " + msg;
            if (EngineHost.Log.Count >= 20000) EngineHost.Log.RemoveRange(0, 10000);
            EngineHost.Log.Add(line);
            Console.Out.WriteLine(line);
            // Listeners always get an empty stack trace here, whereas Unity by default passes the
            // trace of the logging call.
            Application.RaiseLog(msg, "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.ToString());
        public static void LogException(Exception exception, Object context) => LogException(exception);
        /// <summary>
        /// Both overloads draw nothing, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        public static int NameToLayer(string layerName) => Array.IndexOf(EngineHost.layerNames, layerName ?? "\0") is int i && layerName != "" ? i : -1;
        public static string LayerToName(int layer) => layer >= 0 && layer < EngineHost.layerNames.Length ? EngineHost.layerNames[layer] : "";
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Does nothing here; Unity writes the stored preferences to disk.
        /// </summary>
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        byte[] data = new byte[0];
        public TextAsset() { }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    public static class Resources
    {
        static string FindFile(string path)
        {
            if (string.IsNullOrEmpty(EngineHost.ResourcesPath) || path == null) return null;
            string full = Path.Combine(EngineHost.ResourcesPath, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && (Path.GetFileNameWithoutExtension(f) == file || Path.GetFileName(f) == file)).OrderBy(f => f).FirstOrDefault();
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            string f = FindFile(path);
            if (f == null) return null;
            Type t = systemTypeInstance;
            Object o;
            // Only TextAsset reads the file; other types get a new instance named after the file
            // but not filled from it, unlike Unity, which loads the stored asset.
            if (t == typeof(Object) || t == typeof(TextAsset)) o = new TextAsset(File.ReadAllBytes(f));
            else if (t.IsAbstract) return null;
            else
            {
                var ctor = t.GetConstructor(Type.EmptyTypes);
                var ctor2 = t.GetConstructor(new[] { typeof(int), typeof(int) });
                if (ctor != null) o = (Object)ctor.Invoke(null);
                else if (ctor2 != null) o = (Object)ctor2.Invoke(new object[] { 4, 4 });
                else o = (Object)Cloner.Create(t);
            }
            o.name = Path.GetFileNameWithoutExtension(f);
            return o;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => EngineHost.AllObjects(typeof(T), true).Cast<T>().ToArray();
        /// <summary>
        /// Completes at once and unloads nothing, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}

namespace UnityEngine
{
    public static class Caching
    {
        /// <summary>
        /// Returns true without clearing anything, unlike Unity.
        /// </summary>
        public static bool ClearCache() => true;
    }
}
