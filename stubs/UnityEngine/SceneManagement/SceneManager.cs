// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager; loading a scene destroys what is not kept with DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene loads at the start of the next frame, as the engine's does.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            PlayerLoop.NextFrame(() =>
            {
                foreach (GameObject go in GameObject.sLive.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
                op.m_Done = true;
            });
            return op;
        }
    }
}
