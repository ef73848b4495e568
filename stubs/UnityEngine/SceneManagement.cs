// Stand-in for Unity's SceneManager (not Unity's code): scenes are the host's, in build order; a
// load requested now happens at the start of the next frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        /// <summary>The roots of the loaded scene (not those kept by DontDestroyOnLoad), inactive ones too.</summary>
        public GameObject[] GetRootGameObjects() =>
            Engine.SceneObjects().Where(g => g.transform.parent == null && !g.keep).ToArray();
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static void LoadScene(string sceneName)
        {
            int index = Engine.scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else LoadScene(index);
        }

        public static Scene GetActiveScene() =>
            new Scene { buildIndex = Engine.activeScene, name = Engine.activeScene < 0 ? "" : Engine.scenes[Engine.activeScene].name };
    }
}
