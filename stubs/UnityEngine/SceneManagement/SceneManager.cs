// Stand-in for UnityEngine.SceneManagement: no scenes are written; a load raises sceneLoaded for an empty scene of that name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public string path { get { return name; } }
        public override bool Equals(object o) { return o is Scene s && s.name == name; }
        public override int GetHashCode() { return name?.GetHashCode() ?? 0; }
    }

    public static class SceneManager
    {
        static readonly List<(Scene scene, LoadSceneMode mode, AsyncOperation op)> Pending = new List<(Scene, LoadSceneMode, AsyncOperation)>();
        static readonly List<Scene> Loaded = new List<Scene>();
        static Scene _active = new Scene { name = "Start" };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return _active; }

        public static bool SetActiveScene(Scene scene)
        {
            // Any scene, loaded or not, becomes active and true comes back; Unity returns false
            // for a scene that is not loaded.
            var old = _active;
            _active = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Queue(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(sceneName, mode); }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            Debug.Log("SceneManager: loading scene " + name);
            var op = new AsyncOperation();
            Pending.Add((new Scene { name = name }, mode, op));
            return op;
        }

        /// <summary>Called by EngineLoop at the start of a frame: finishes the loads asked for in the last frame.</summary>
        internal static void ProcessLoads()
        {
            var due = Pending.ToList();
            Pending.Clear();
            foreach (var (scene, mode, op) in due)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in GameObject.All.Where(g => g.transform.parent == null && !g._dontDestroy).ToArray()) g.DestroyNow();
                    // Only additive loads are kept in Loaded, so the scene that was active gets no
                    // sceneUnloaded, unlike Unity, where a Single load unloads it.
                    foreach (var s in Loaded) sceneUnloaded?.Invoke(s);
                    Loaded.Clear();
                    var old = _active;
                    _active = scene;
                    activeSceneChanged?.Invoke(old, scene);
                }
                else Loaded.Add(scene);
                op.Complete();
                sceneLoaded?.Invoke(scene, mode);
            }
        }

        internal static void Reset()
        {
            Pending.Clear();
            Loaded.Clear();
            _active = new Scene { name = "Start" };
        }
    }
}
