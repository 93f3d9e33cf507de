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
        public bool isLoaded { get { return record != null && record.loaded; } }
        public bool IsValid() { return record != null; }

        public static bool operator ==(Scene a, Scene b) { return a.record == b.record; }
        public static bool operator !=(Scene a, Scene b) { return a.record != b.record; }
        public override bool Equals(object o) { return o is Scene s && s.record == record; }
        public override int GetHashCode() { return record != null ? record.GetHashCode() : 0; }
    }

    public static class SceneManager
    {
        internal sealed class SceneRecord
        {
            public string name;
            public int buildIndex;
            public bool loaded = true;
        }

        sealed class PendingLoad
        {
            public string name;
            public int index;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        static SceneRecord active = new SceneRecord { name = "", buildIndex = -1 };
        static SceneRecord building;
        static readonly List<SceneRecord> loaded = new List<SceneRecord> { active };
        static readonly List<PendingLoad> queue = new List<PendingLoad>();
        internal static readonly SceneRecord DontDestroyScene = new SceneRecord { name = "DontDestroyOnLoad", buildIndex = -1 };

        // The scene a new object belongs to: the one being built, else the active one.
        internal static SceneRecord CreationScene { get { return building ?? active; } }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return BuildList().Length; } }

        public static Scene GetActiveScene() { return new Scene(active); }

        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }

        public static void LoadScene(string sceneName) { Enqueue(sceneName, -1, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Enqueue(sceneName, -1, mode); }
        public static void LoadScene(int sceneBuildIndex) { Enqueue(null, sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Enqueue(null, sceneBuildIndex, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Enqueue(sceneName, -1, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Enqueue(sceneName, -1, mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Enqueue(null, sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Enqueue(null, sceneBuildIndex, mode); }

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
                    if (!p.op.allowSceneActivation) continue;
                    queue.Remove(p);
                    LoadNow(p.name, p.index, p.mode);
                    p.op.Complete();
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
                foreach (SceneRecord s in loaded) s.loaded = false;
                loaded.Clear();
                active = record;
            }
            loaded.Add(record);
            building = record;
            try
            {
                using (EngineHost.DeferActivation())
                    EngineHost.SceneBuilder?.Invoke(name);
            }
            finally { building = null; }
            EngineHost.ActivateAllRoots();
            sceneLoaded?.Invoke(new Scene(record), mode);
        }

        internal static void ResetScenes()
        {
            queue.Clear();
            foreach (SceneRecord s in loaded) s.loaded = false;
            loaded.Clear();
            active = new SceneRecord { name = "", buildIndex = -1 };
            loaded.Add(active);
            building = null;
            sceneLoaded = null;
        }
    }
}
