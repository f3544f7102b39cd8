// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager; loading a scene destroys what is not kept with DontDestroyOnLoad, then the player builds what the scene holds.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The player's part: builds the objects that the named scene holds.
        internal static System.Action<string> sBuildScene;

        // The scene loads at the start of the next frame, as the engine's does.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            PlayerLoop.NextFrame(() =>
            {
                foreach (GameObject go in GameObject.sLive.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
                if (sBuildScene != null) sBuildScene(sceneName);
                op.m_Done = true;
            });
            return op;
        }
    }
}
