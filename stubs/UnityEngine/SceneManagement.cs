// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and
// UnityEngine.AsyncOperation. Scenes are builders the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // The load LoadSceneAsync started; it happens at the start of the next frame.
    public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1, AssetHandle = -2;
        static readonly List<(string name, Action builder)> registered = new List<(string, Action)>();
        static readonly List<(string name, LoadSceneMode mode, bool async)> pending = new List<(string, LoadSceneMode, bool)>();
        static Scene active;
        static int nextHandle;
        static Scene? building;

        static SceneManager() { Clear(); }

        // The scene new objects go to: the one being built, else the active one.
        internal static int CreationHandle { get { return building.HasValue ? building.Value.handle : active.handle; } }

        // Host side: the builder makes the scene's objects when the scene loads.
        public static void RegisterScene(string name, Action builder)
        {
            registered.RemoveAll(r => r.name == name);
            registered.Add((name, builder));
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        // Called during a frame, the load happens at the end of that frame; between frames, at once.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (PlayerLoop.inFrame) pending.Add((sceneName, mode, false));
            else Load(sceneName, mode);
        }

        // Loads at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            pending.Add((sceneName, mode, true));
            return new AsyncOperation();
        }

        internal static void FinishAsyncLoads() { Finish(true); }
        internal static void FinishPendingLoads() { Finish(false); }

        static void Finish(bool async)
        {
            foreach (var p in pending.ToArray())
            {
                if (p.async != async) continue;
                pending.Remove(p);
                Load(p.name, p.mode);
            }
        }

        // Single: the scene objects not kept by DontDestroyOnLoad are destroyed first.
        static void Load(string sceneName, LoadSceneMode mode)
        {
            int index = registered.FindIndex(r => r.name == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return;
            }
            var scene = new Scene { handle = ++nextHandle, name = sceneName };
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in PlayerLoop.objects.ToArray())
                    if (go.transform.parentTransform == null && go.sceneHandle > 0) PlayerLoop.DestroyNow(go);
                active = scene;
                Time.LevelLoaded();
            }
            building = scene;
            try { registered[index].builder(); }
            finally { building = null; }
        }

        internal static void Clear()
        {
            registered.Clear();
            pending.Clear();
            active = new Scene { handle = ++nextHandle, name = "Untitled" };
        }
    }
}
