// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes registered by the host, loaded in
// Single or Additive mode, sync loads at the end of the frame, async loads and unloads on a later frame.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene
    {
        internal readonly EngineHost.SceneData data;
        internal Scene(EngineHost.SceneData data) { this.data = data; }
        internal static readonly Scene DontDestroyOnLoadScene = new Scene(new EngineHost.SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true });
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.loaded;
        public int handle => data?.handle ?? 0;
        /// <summary>
        /// Unlike Unity, which gives the path the scene was added to the build with, this stub
        /// always builds the path from the name under Assets/Scenes.
        /// </summary>
        public string path => data == null ? null : "Assets/Scenes/" + data.name + ".unity";
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() { var d = data; return EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.sceneField.data == d).ToArray(); }
        public int rootCount => GetRootGameObjects().Length;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static partial class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        internal static void RaiseUnloaded(Scene s) => sceneUnloaded?.Invoke(s);
        internal static void ResetEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }

        public static int sceneCount => EngineHost.loadedScenes.Count;
        public static int sceneCountInBuildSettings => EngineHost.BuildSceneCount;
        public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = GetActiveScene();
            EngineHost.activeScene = scene.data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(EngineHost.loadedScenes[index]);
        /// <summary>
        /// Only an exact name match among loaded scenes counts here, whereas Unity also accepts a
        /// scene's path.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(EngineHost.loadedScenes.FirstOrDefault(s => s.name == name));
        public static Scene GetSceneByBuildIndex(int index) => new Scene(EngineHost.loadedScenes.FirstOrDefault(s => s.buildIndex == index));

        private static EngineHost.SceneData Find(string name)
        {
            var d = EngineHost.FindBuildScene(name);
            if (d == null) Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return d;
        }
        private static EngineHost.SceneData Find(int index)
        {
            var d = EngineHost.FindBuildScene(index);
            if (d == null) Debug.LogError($"Scene with build index: {index} couldn't be loaded because it has not been added to the build settings.");
            return d;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(Find(sceneName), mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Load(Find(sceneBuildIndex), mode);
        private static void Load(EngineHost.SceneData d, LoadSceneMode mode) { if (d != null) EngineHost.AtEndOfFrame(() => EngineHost.LoadScene(d, mode, null)); }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadAsync(Find(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadAsync(Find(sceneBuildIndex), mode);
        private static AsyncOperation LoadAsync(EngineHost.SceneData d, LoadSceneMode mode)
        {
            if (d == null) return null;
            var op = new AsyncOperation { progressField = 0.1f };
            EngineHost.AtNextFrame(() => EngineHost.LoadScene(d, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(EngineHost.loadedScenes.FirstOrDefault(s => s.name == sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(EngineHost.loadedScenes.FirstOrDefault(s => s.buildIndex == sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(scene.data);
        /// <summary>
        /// Unity's UnloadScene removes the scene before it returns, but this stub only schedules
        /// the unload for the next frame through UnloadSceneAsync.
        /// </summary>
        public static bool UnloadScene(string sceneName) => UnloadSceneAsync(sceneName) != null;
        private static AsyncOperation Unload(EngineHost.SceneData d)
        {
            // This stub lets the last loaded scene be unloaded, which Unity refuses.
            if (d == null || !d.loaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            EngineHost.AtNextFrame(() => EngineHost.UnloadScene(d, op));
            return op;
        }
    }
}
