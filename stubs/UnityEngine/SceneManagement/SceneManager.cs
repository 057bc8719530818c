// Stand-in for UnityEngine.SceneManagement (Unity engine): build scene list, scene loading by host-registered builders, Scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Additive is not defined here, unlike Unity, so every load replaces all loaded scenes.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    internal class SceneData
    {
        static int s_next;
        public readonly int handle = ++s_next;
        public string name = "", path = "";
        public int buildIndex = -1;
        public bool loaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData d) { data = d; }
        public int handle => data?.handle ?? 0;
        public string name { get => data?.name; set { if (data != null) data.name = value; } }
        public string path => data?.path ?? "";
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => data != null;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => handle;
        public override string ToString() => name;
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) => buildIndex >= 0 && buildIndex < SceneManager.buildPaths.Count ? SceneManager.buildPaths[buildIndex] : "";
    }

    public static class SceneManager
    {
        internal static readonly List<string> buildPaths = new List<string>();
        internal static readonly Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static SceneData active, building;
        internal static SceneData DontDestroyScene;
        class Pending { public string name; public int index; public LoadSceneMode mode; public AsyncOperation op; public SceneData unload; }
        static readonly List<Pending> pending = new List<Pending>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static SceneData SceneForNew => building ?? active;

        internal static void Reset()
        {
            buildPaths.Clear(); builders.Clear(); loaded.Clear(); pending.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            building = null;
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
            active = new SceneData { name = "Untitled", loaded = true };
            loaded.Add(active);
        }

        internal static void SetBuildScenes(string[] names)
        {
            buildPaths.Clear();
            foreach (var n in names) buildPaths.Add(n.Contains("/") || n.EndsWith(".unity") ? n : "Assets/Scenes/" + n + ".unity");
        }
        static string NameOf(string path) => Path.GetFileNameWithoutExtension(path);
        internal static int IndexOf(string nameOrPath)
        {
            int i = buildPaths.IndexOf(nameOrPath);
            return i >= 0 ? i : buildPaths.FindIndex(p => NameOf(p) == nameOrPath);
        }

        public static int sceneCountInBuildSettings => buildPaths.Count;
        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name || s.path == name));
        public static Scene CreateScene(string sceneName)
        {
            var sd = new SceneData { name = sceneName, loaded = true };
            loaded.Add(sd);
            return new Scene(sd);
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.isLoaded || go.transform.parent != null) { Debug.LogError("MoveGameObjectToScene: needs a root GameObject and a loaded scene"); return; }
            go.SetScene(scene.data);
        }

        static Pending Queue(string name, int index, LoadSceneMode mode, bool async)
        {
            if (name != null) index = IndexOf(name);
            else if (index >= 0 && index < buildPaths.Count) name = NameOf(buildPaths[index]);
            // A scene loads if it is in the build list or has a registered builder. Nothing is
            // read from disk, so a listed scene with no builder loads empty.
            if (name == null || (index < 0 && !builders.ContainsKey(name)))
            {
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var p = new Pending { name = name, index = index, mode = mode, op = async ? new AsyncOperation() : null };
            // A Single load replaces every scene: a load held before it is dropped without building its scene
            if (!async && mode == LoadSceneMode.Single) pending.RemoveAll(q => q.unload == null && q.op != null);
            pending.Add(p);
            return p;
        }
        public static void LoadScene(string sceneName) => Queue(sceneName, -1, LoadSceneMode.Single, false);
        public static void LoadScene(int sceneBuildIndex) => Queue(null, sceneBuildIndex, LoadSceneMode.Single, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(sceneName, -1, LoadSceneMode.Single, true)?.op;

        public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(scene.data);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(loaded.FirstOrDefault(s => s.name == sceneName || s.path == sceneName));
        static AsyncOperation Unload(SceneData sd)
        {
            // Unloading the last loaded scene is accepted here and leaves a new "Untitled" scene
            // active, where Unity refuses to unload the last scene.
            if (sd == null || !sd.loaded || !loaded.Contains(sd)) { Debug.LogError("Scene to unload is invalid"); return null; }
            var p = new Pending { unload = sd, op = new AsyncOperation() };
            pending.Add(p);
            return p.op;
        }

        // Called by the frame loop: async loads make progress up to 0.9 and wait there while allowSceneActivation is false.
        internal static void ProgressAsync()
        {
            foreach (var p in pending.ToArray())
                if (p.op != null && p.unload == null) p.op.prog = Math.Min(0.9f, p.op.prog + 0.3f);
        }

        // Called at the start of each frame: carries out queued loads and unloads in order; a load not yet
        // ready (or held at 0.9) holds back the loads behind it, the unloads behind it go through.
        internal static void ProcessPending()
        {
            bool held = false;
            for (int i = 0; i < pending.Count;)
            {
                var p = pending[i];
                if (p.unload != null)
                {
                    pending.RemoveAt(i);
                    DoUnload(p.unload);
                    p.op.Complete();
                    continue;
                }
                if (held || (p.op != null && (p.op.prog < 0.9f || !p.op.allowSceneActivation))) { held = true; i++; continue; }
                pending.RemoveAt(i);
                DoLoad(p.name, p.index, p.mode);
                p.op?.Complete();
            }
        }

        static void DoUnload(SceneData sd)
        {
            if (!sd.loaded) return;
            foreach (var g in EngineHost.gameObjects.Where(g => g.sceneData == sd && g.transform.parent == null).ToArray())
                EngineHost.DestroyNow(g);
            sd.loaded = false;
            loaded.Remove(sd);
            if (active == sd)
            {
                active = loaded.FirstOrDefault() ?? new SceneData { name = "Untitled", loaded = true };
                if (!loaded.Contains(active)) loaded.Add(active);
            }
            EngineHost.Raise(sceneUnloaded, new Scene(sd));
        }

        static void DoLoad(string name, int index, LoadSceneMode mode)
        {
            var old = active;
            var sd = new SceneData { name = name, buildIndex = index, path = index >= 0 ? buildPaths[index] : "" };
            loaded.Add(sd);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.Where(s => s != sd).ToArray()) DoUnload(s);
                active = sd;
            }
            var existing = new HashSet<GameObject>(EngineHost.gameObjects);
            if (builders.TryGetValue(name, out var build))
            {
                var prevBuilding = building;
                building = sd;
                EngineHost.suspend++;
                try { build(new Scene(sd)); }
                catch (Exception e) { Debug.LogException(e); }
                finally { EngineHost.suspend--; building = prevBuilding; }
            }
            sd.loaded = true;
            foreach (var g in EngineHost.gameObjects.Where(g => g.sceneData == sd || !existing.Contains(g)).ToArray())
                EngineHost.Refresh(g);
            EngineHost.Raise(sceneLoaded, new Scene(sd), mode);
            if (old != active) EngineHost.Raise(activeSceneChanged, new Scene(old), new Scene(active));
        }
    }
}
