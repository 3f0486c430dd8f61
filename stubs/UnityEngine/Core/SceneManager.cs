// Stand-in for UnityEngine.SceneManagement (Unity is not available here): a scene is a name and a host builder;
// LoadScene is pending until the end of the frame (see Host).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return Host.SceneIndex(sceneName); } }
        public bool isLoaded { get { return sceneName != null; } }
        public string path { get { return "Assets/Scenes/" + sceneName + ".unity"; } }
        public bool IsValid() { return sceneName != null; }
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var g in Host.roots) if (!g.dontDestroy) l.Add(g);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneName != b.sceneName; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return sceneName == null ? 0 : sceneName.GetHashCode(); }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void ClearListeners() { sceneLoaded = null; }
        internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }

        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return Host.sceneBuilders.Count; } }
        public static Scene GetActiveScene() { return new Scene { sceneName = Host.activeScene }; }
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Host.pendingScene = sceneName; }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Host.SceneName(sceneBuildIndex)); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(Host.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); return new AsyncOperation(); }
    }
}
