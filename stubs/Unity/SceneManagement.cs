// Stand-in for UnityEngine.SceneManagement: scenes by build index, registered by the host; a load
// destroys every root object not kept with DontDestroyOnLoad and builds the new scene.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!UnityHost.Scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError($"Scene with build index: {sceneBuildIndex} couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            UnityHost.PendingScene = sceneBuildIndex;
        }

    }
}
