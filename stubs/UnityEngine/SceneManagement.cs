// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes built from the descriptions in Scenes/<name>.json, loaded at once.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        public readonly string Name;
        public readonly List<GameObject> Roots = new List<GameObject>();
        public bool Loaded;

        public SceneData(string name)
        {
            Name = name;
        }
    }

    public struct Scene
    {
        internal readonly SceneData Data;

        internal Scene(SceneData data)
        {
            Data = data;
        }

        public string name => Data?.Name;
        public bool isLoaded => Data != null && Data.Loaded;
        public bool IsValid() => Data != null;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            if (Data != null)
            {
                foreach (GameObject go in Data.Roots)
                {
                    if (!go._destroyed) roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly List<AsyncOperation> Unloading = new List<AsyncOperation>();

        /// <summary>Loaded scenes, in load order (not DontDestroyOnLoad).</summary>
        public static int sceneCount => Engine.Scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine.Scenes[index]);

        /// <summary>
        /// Builds the scene's objects, then Awake/OnEnable of its active ones. Single first unloads the other
        /// scenes and makes the new one active; Additive leaves the active scene as it is.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string file = Path.Combine(Engine.DataRoot, "Scenes", sceneName + ".json");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no " + file);
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in Engine.Scenes.ToArray()) Unload(s);
            }
            var data = new SceneData(sceneName);
            List<GameObject> roots = Description.Load(file);
            foreach (GameObject root in roots) root.PlaceIn(data);
            data.Loaded = true;
            Engine.Scenes.Add(data);
            if (mode == LoadSceneMode.Single || Engine.ActiveScene == null) Engine.ActiveScene = data;
            Engine.Activate(roots);
        }

        /// <summary>The scene leaves the loaded list now; its objects are destroyed, and the operation done, at the end of the frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            Unload(scene.Data);
            var op = new AsyncOperation();
            Unloading.Add(op);
            return op;
        }

        /// <summary>Moves a root object to another loaded scene.</summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null || !scene.isLoaded)
            {
                Debug.LogError("MoveGameObjectToScene: " + go.name + " is not a root, or the scene is not loaded");
                return;
            }
            go.PlaceIn(scene.Data);
        }

        private static void Unload(SceneData s)
        {
            s.Loaded = false;
            Engine.Scenes.Remove(s);
            foreach (GameObject root in s.Roots.ToArray()) Object.Destroy(root);
            if (Engine.ActiveScene == s) Engine.ActiveScene = Engine.Scenes.Count > 0 ? Engine.Scenes[0] : null;
        }

        internal static void CompletePending()
        {
            foreach (AsyncOperation op in Unloading) op.isDone = true;
            Unloading.Clear();
        }
    }
}
