// Stand-in of the Unity engine (UnityEngine.SceneManagement): named scenes. Scene content is not written, so a
// loaded scene starts empty; a single load destroys the other scenes' objects but the DontDestroyOnLoad ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal int id;

        internal Scene(int id) { this.id = id; }

        SceneManager.SceneData Data => SceneManager.Lookup(id);

        public string name => Data?.name;
        public bool isLoaded => Data?.loaded ?? false;
        public bool IsValid() => Data != null && Data.loaded;

        public GameObject[] GetRootGameObjects()
        {
            int self = id;
            return Engine.sceneObjects.Where(go => go.transform.parent == null && go.scene.id == self).ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.id == rhs.id;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs.id != rhs.id;
        public bool Equals(Scene other) => id == other.id;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => id;
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public int id;
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly SceneData dontDestroyOnLoad = new SceneData { id = -1, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        static int nextId = 1;
        static int activeId;
        static readonly List<string> buildOrder = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() { Reset(); }

        internal static Scene DontDestroyOnLoadScene => new Scene(dontDestroyOnLoad.id);

        /// <summary>An unloaded scene keeps its name and path for the handlers of sceneUnloaded, as in Unity.</summary>
        static readonly List<SceneData> unloaded = new List<SceneData>();

        internal static SceneData Lookup(int id) => id == dontDestroyOnLoad.id ? dontDestroyOnLoad : scenes.FirstOrDefault(s => s.id == id) ?? unloaded.FirstOrDefault(s => s.id == id);

        /// <summary>One untitled scene, as Unity has before any load.</summary>
        internal static void Reset()
        {
            scenes.Clear();
            unloaded.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            activeId = Create("", -1).id;
        }

        static SceneData Create(string name, int buildIndex)
        {
            var data = new SceneData { id = nextId++, name = name, buildIndex = buildIndex, loaded = true };
            scenes.Add(data);
            return data;
        }

        public static Scene GetActiveScene() => new Scene(activeId);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded || scene.id == dontDestroyOnLoad.id) return false;
            Scene previous = GetActiveScene();
            activeId = scene.id;
            if (previous != scene) activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name || System.IO.Path.GetFileNameWithoutExtension(s.name) == name)?.id ?? 0);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Loads at once: an empty scene of that name.</summary>
        public static Scene LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Unity's LoadScene(string, LoadSceneMode) returns void, loads in the next frame and
            // fails with an error for a name missing from the build settings; this stub returns
            // the Scene, creates it at once and accepts any name, adding it to buildOrder so that
            // buildIndex is the order in which names were first loaded.
            string name = System.IO.Path.GetFileNameWithoutExtension(sceneName);
            if (!buildOrder.Contains(name)) buildOrder.Add(name);
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in scenes.ToArray())
                    Unload(s);
            SceneData data = Create(name, buildOrder.IndexOf(name));
            var scene = new Scene(data.id);
            if (mode == LoadSceneMode.Single || !GetActiveScene().IsValid())
            {
                SetActiveScene(scene);
                Time.levelLoadTime = Time.time;
            }
            sceneLoaded?.Invoke(scene, mode);
            return scene;
        }

        /// <summary>The load happens at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            op.work = () => LoadScene(sceneName, mode);
            Engine.QueueOperation(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        /// <summary>Null when the scene is not loaded, or is the only one, as in Unity.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = Lookup(scene.id);
            if (data == null || !data.loaded || scenes.Count <= 1) return null;
            var op = new AsyncOperation();
            op.work = () => Unload(data);
            Engine.QueueOperation(op);
            return op;
        }

        static string NameOf(int buildIndex) => buildIndex >= 0 && buildIndex < buildOrder.Count ? buildOrder[buildIndex] : "Scene" + buildIndex;

        static void Unload(SceneData data)
        {
            if (!scenes.Contains(data)) return;
            var scene = new Scene(data.id);
            foreach (GameObject go in scene.GetRootGameObjects())
                Object.DestroyImmediate(go);
            data.loaded = false;
            scenes.Remove(data);
            unloaded.Add(data);
            if (activeId == data.id)
                activeId = scenes.Count > 0 ? scenes[0].id : 0;
            sceneUnloaded?.Invoke(scene);
        }
    }
}
