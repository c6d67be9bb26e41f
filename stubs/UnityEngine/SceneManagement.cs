// Stand-in for the Unity API (SceneManager, AsyncOperation; scenes are builders given to Engine.RegisterScene), not the real engine.
namespace UnityEngine
{
    // Its progress climbs by 0.1 a frame to 0.9; the scene loads at the end of the frame once
    // allowSceneActivation is true, then isDone.
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int ticks;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal AsyncOperation()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Replaces the scene at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (Known(sceneName)) Engine.pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Known(sceneName)) return null;
            return Engine.loading = new AsyncOperation { sceneName = sceneName };
        }

        static bool Known(string sceneName)
        {
            if (Engine.HasScene(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder is registered under that name.");
            return false;
        }
    }
}
