// Stand-in for UnityEngine.SceneManagement: scenes load from the list registered with
// Engine.RegisterScene, as from Unity's build settings.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene { }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadAsync(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadAsync(Engine.SceneIndex(sceneName)); }

        internal static void OnLoaded() { sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single); }
    }
}
