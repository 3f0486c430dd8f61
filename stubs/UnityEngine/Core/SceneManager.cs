// Stand-in for UnityEngine.SceneManagement (Unity is not available here): a scene is a name and a host builder;
// LoadScene is pending until the end of the frame (see Host).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void ClearListeners() { sceneLoaded = null; }
        internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }

        public static Scene GetActiveScene() { return new Scene { sceneName = Host.activeScene }; }
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
    }
}
