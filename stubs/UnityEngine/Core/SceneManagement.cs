// Stands in for the engine's UnityEngine.SceneManagement: Scene, SceneManager and LoadSceneMode. The build
// order is ProjectSettings/scenes.txt (line i = build index i). A scene's objects are those the host's
// EngineHost.SceneBuilder makes for it; a single load first destroys every object except those kept by
// DontDestroyOnLoad (and registered prefabs). Loads asked for by the game happen at the end of the frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly SceneManager.SceneRecord record;

        internal Scene(SceneManager.SceneRecord record) { this.record = record; }

        public string name { get { return record != null ? record.name : null; } }
        public int buildIndex { get { return record != null ? record.buildIndex : -1; } }
    }

    public static class SceneManager
    {
        internal sealed class SceneRecord
        {
            public string name;
            public int buildIndex;
        }

        sealed class PendingLoad
        {
            public string name;
            public int index;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        /// <summary>
        /// Until the host loads a scene, the active scene has an empty name and buildIndex -1. A
        /// Unity player starts with build index 0 already loaded.
        /// </summary>
        static SceneRecord active = new SceneRecord { name = "", buildIndex = -1 };
        static SceneRecord building;
        static readonly List<PendingLoad> queue = new List<PendingLoad>();
        internal static readonly SceneRecord DontDestroyScene = new SceneRecord { name = "DontDestroyOnLoad", buildIndex = -1 };

        // The scene a new object belongs to: the one being built, else the active one.
        internal static SceneRecord CreationScene { get { return building ?? active; } }

        public static Scene GetActiveScene() { return new Scene(active); }

        public static void LoadScene(string sceneName) { Enqueue(sceneName, -1, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { Enqueue(null, sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Enqueue(sceneName, -1, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Enqueue(sceneName, -1, mode); }

        static AsyncOperation Enqueue(string name, int index, LoadSceneMode mode)
        {
            var p = new PendingLoad { name = name, index = index, mode = mode, op = new AsyncOperation() };
            queue.Add(p);
            return p.op;
        }

        internal static void ProcessQueue()
        {
            for (int guard = 0; guard < 8 && queue.Count > 0; guard++)
                foreach (PendingLoad p in queue.ToArray())
                {
                    queue.Remove(p);
                    LoadNow(p.name, p.index, p.mode);
                    p.op.isDone = true;
                }
        }

        static string[] BuildList()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "scenes.txt");
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Trim()).ToArray() : new string[0];
        }

        internal static void LoadNow(string name, int index, LoadSceneMode mode)
        {
            string[] build = BuildList();
            if (name != null)
            {
                index = Array.FindIndex(build, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                // With no build list (scenes.txt missing or empty), any name loads, with
                // buildIndex -1. Unity refuses a scene that is not in the build settings, as the
                // error below does once the list has entries.
                if (index >= 0) name = build[index];
                else if (build.Length > 0)
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                    return;
                }
            }
            else if (index >= 0 && index < build.Length) name = build[index];
            else
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not in the build settings.");
                return;
            }

            var record = new SceneRecord { name = name, buildIndex = index };
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in EngineHost.objects.ToArray())
                {
                    GameObject root = g.transform.root.gameObject;
                    if (g.transform.parent == null && root.sceneRecord != DontDestroyScene && !EngineHost.IsPrefabRoot(root))
                        EngineHost.DestroyNow(g, true);
                }
                active = record;
            }
            building = record;
            try
            {
                using (EngineHost.DeferActivation())
                    EngineHost.SceneBuilder?.Invoke(name);
            }
            finally { building = null; }
            EngineHost.ActivateAllRoots();
        }

        internal static void ResetScenes()
        {
            queue.Clear();
            active = new SceneRecord { name = "", buildIndex = -1 };
            building = null;
        }
    }
}
