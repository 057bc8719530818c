// Stand-in for the Unity player loop (Unity engine): the host/test API that runs frames and sends Unity's messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int suspend;
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        /// <summary>
        /// Unity builds persistentDataPath from the company and product names; this default is a
        /// folder under the system temp path instead.
        /// </summary>
        public static string PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EngineHost", "persistent"), StreamingAssetsPath = "", DataPath = "", ResourcesPath = "";
        public static float FrameDelta = 0.02f;
        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> Tags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        public static readonly List<string> Log = new List<string>();
        internal static readonly string[] layerNames = new string[32];

        public static void SetLayerName(int layer, string name) => layerNames[layer] = name ?? "";
        public static void AddTag(string tag) { if (!Tags.Contains(tag)) Tags.Add(tag); }
        public static void SetBuildScenes(params string[] names) => SceneManager.SetBuildScenes(names);
        public static void RegisterSceneBuilder(string sceneName, Action<Scene> builder) => SceneManager.builders[sceneName] = builder;

        // A prefab: a GameObject outside every scene that gets no messages; children parented to it are prefab too.
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name, typeof(Transform), false);
            go.SetPrefab(true);
            return go;
        }
        // Runs code that builds objects like a scene load: Awake/OnEnable come after it has set every field.
        public static void Build(Action build)
        {
            var existing = new HashSet<GameObject>(gameObjects);
            var had = new HashSet<Component>(components);
            suspend++;
            try { build(); }
            finally { suspend--; }
            foreach (var g in gameObjects.ToArray()) if (!existing.Contains(g)) Refresh(g);
            foreach (var c in components.ToArray()) if (!had.Contains(c) && existing.Contains(c.go)) Refresh(c.go, c); // also those added to older objects
        }

        static EngineHost() { Reset(); }

        public static void Reset()
        {
            foreach (var g in gameObjects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            foreach (var s in scriptables) s.destroyed = true;
            gameObjects.Clear(); components.Clear(); scriptables.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); Log.Clear();
            suspend = 0; QuitRequested = false; FrameDelta = 0.02f;
            for (int i = 0; i < layerNames.Length; i++) layerNames[i] = "";
            layerNames[0] = "Default"; layerNames[1] = "TransparentFX"; layerNames[2] = "Ignore Raycast"; layerNames[4] = "Water"; layerNames[5] = "UI";
            Time.Reset(); PlayerPrefs.DeleteAll(); Application.Reset(); Camera.ResetStatics();
            SceneManager.Reset();
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        public static void RunFrame()
        {
            Time.BeginFrame(FrameDelta);
            Input.NextFrame();
            SceneManager.ProcessPending();
            RunStarts();
            while (Time.timeScale > 0 && Time.fixedTimeField + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.fixedTimeField += Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    Broadcast("FixedUpdate");
                    try { Physics.Simulate(Time.fixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
                    RunCoroutines(CoroutineWait.Fixed);
                }
                finally { Time.inFixed = false; }
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(CoroutineWait.Frame);
            SceneManager.ProgressAsync();
            Broadcast("LateUpdate");
            ProcessDestroys();
            Application.RaiseBeforeRender();
            foreach (var cam in Camera.allCameras.OrderBy(c => c.depth)) cam.RenderLoop();
            Broadcast("OnGUI");
            RunCoroutines(CoroutineWait.EndOfFrame);
            ProcessDestroys();
        }

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        static int Order(Component c)
        {
            var t = c.GetType();
            // Only the DefaultExecutionOrder attribute sets the order here, unlike Unity, which
            // also applies the project's Script Execution Order settings; components with equal
            // order keep the order they were added in, since OrderBy is stable.
            if (!orders.TryGetValue(t, out int o)) orders[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return o;
        }

        internal static bool Live(Component c) => !c.destroyed && c.go != null && !c.go.destroyed && c.onEnabled;

        static Component[] Snapshot()
        {
            components.RemoveAll(c => c.destroyed);
            return components.OrderBy(Order).ToArray();
        }

        static void RunStarts()
        {
            foreach (var c in Snapshot())
                if (Live(c) && !c.started) { c.started = true; Send(c, "Start"); }
        }

        // As in Unity, a behaviour enabled while a message goes round first gets that message on its next round.
        static void Broadcast(string message)
        {
            foreach (var c in Snapshot().Where(c => Live(c) && c.started).ToArray())
                if (Live(c)) Send(c, message);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time + 1e-5f < inv.at) continue;
                if (!Object.Alive(inv.owner)) { invokes.Remove(inv); continue; }
                if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                Send(inv.owner, inv.method);
            }
        }

        static void RunCoroutines(CoroutineWait phase)
        {
            foreach (var c in coroutines.ToArray())
                if (c.Ready(phase)) c.Step();
        }

        internal static void ProcessDestroys()
        {
            foreach (var o in pendingDestroy.ToArray())
                if (o.destroyed || o.destroyAt <= Time.time + 1e-5f) { pendingDestroy.Remove(o); DestroyNow(o); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            pendingDestroy.Remove(obj);
            if (obj is GameObject go)
            {
                foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parentT?.children.Remove(go.transform);
                gameObjects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go?.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject so) { Send(so, "OnDisable"); Send(so, "OnDestroy"); scriptables.Remove(so); }
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.onEnabled) { c.onEnabled = false; Send(c, "OnDisable"); }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            StopCoroutines(c);
            invokes.RemoveAll(i => i.owner == c);
        }

        static void StopCoroutines(Component c)
        {
            foreach (var k in coroutines.ToArray()) if (k.owner == c) k.Stop();
        }

        // Calls each handler of an event alone, so that one that throws does not keep the others from running.
        internal static void Raise(Delegate d, params object[] args)
        {
            if (d == null) return;
            foreach (var h in d.GetInvocationList())
                try { h.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (Exception e) { Debug.LogException(e); }
        }

        // Brings the components of a hierarchy in line with its active state: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (suspend > 0 || go == null || go.destroyed) return;
            bool live = !go.prefab && go.activeInHierarchy;
            foreach (var c in (only != null ? new[] { only } : go.components.ToArray()))
            {
                if (c.destroyed) continue;
                if (!live || go.destroyed || !go.activeInHierarchy)
                {
                    if (c.onEnabled)
                    {
                        c.onEnabled = false;
                        if (!go.activeInHierarchy) StopCoroutines(c);
                        Send(c, "OnDisable");
                    }
                    continue;
                }
                if (!c.awoken) { c.awoken = true; Send(c, "Awake"); if (c.destroyed || !go.activeInHierarchy) continue; }
                bool want = !(c is Behaviour b) || b.enabledField;
                if (want && !c.onEnabled) { c.onEnabled = true; Send(c, "OnEnable"); }
                else if (!want && c.onEnabled) { c.onEnabled = false; Send(c, "OnDisable"); }
            }
            if (only == null)
                foreach (Transform ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        // argc -1: a message method with no or one parameter; else exactly argc parameters.
        internal static MethodInfo FindMethod(Type type, string name, int argc = -1)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && (argc < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == argc) && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name, argc)] = m;
        }

        internal static void SendArgs(object target, string message, params object[] args)
        {
            var m = FindMethod(target.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
        }

        // Sends a message by name to one object; returns whether it had a receiver.
        internal static bool Send(object target, string message, object arg = null, bool hasArg = false)
        {
            var type = target.GetType();
            var m = hasArg ? FindMethod(type, message, 1) ?? FindMethod(type, message, 0) : FindMethod(type, message, 0);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                object a = arg;
                if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
                else if (a != null && !pt.IsInstanceOfType(a)) { try { a = Convert.ChangeType(a, pt); } catch { Debug.LogError("Failed to call function " + message + " of class " + target.GetType().Name); return true; } }
                args = new[] { a };
            }
            try
            {
                var r = m.Invoke(target, args);
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Update and Awake included, whereas Unity accepts that for Start but logs an
                // error for Update and Awake.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return true;
        }

        internal static IEnumerable<Object> AllObjects(Type type, bool includeAll)
        {
            foreach (var g in gameObjects.ToArray())
            {
                if (g.destroyed || (!includeAll && (g.prefab || !g.activeInHierarchy))) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (var s in scriptables.ToArray())
                if (!s.destroyed && type.IsInstanceOfType(s)) yield return s;
        }

        internal static void SendToAll(string message)
        {
            foreach (var c in components.ToArray()) if (Live(c)) Send(c, message);
        }
    }
}
