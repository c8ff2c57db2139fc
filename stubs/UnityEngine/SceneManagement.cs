// Plain stand-in for the Unity engine (UnityEngine.SceneManagement): not the engine itself.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>A loaded scene; only its name is kept (scenes hold no saved content here).</summary>
    public struct Scene
    {
        internal string m_Name;
        public string name => m_Name;
    }

    /// <summary>Loading a scene in Single mode destroys every root object not kept by DontDestroyOnLoad and makes the
    /// named scene the active one. LoadSceneAsync takes effect over two frames.</summary>
    public static class SceneManager
    {
        internal static string s_Active = "";

        public static Scene GetActiveScene() => new Scene { m_Name = s_Active };

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new SceneLoad(sceneName, mode, 2);
            Lifecycle.AddOperation(op);
            return op;
        }

        /// <summary>Progress stops at 0.9 until allowSceneActivation, as in Unity.</summary>
        sealed class SceneLoad : AsyncOperation
        {
            readonly string m_Scene;
            readonly LoadSceneMode m_Mode;
            readonly int m_Frames;
            int m_Frame;

            internal SceneLoad(string scene, LoadSceneMode mode, int frames) { m_Scene = scene; m_Mode = mode; m_Frames = frames; }

            internal override void Tick()
            {
                if (isDone) return;
                m_Frame++;
                progress = 0.9f * System.Math.Min(1f, (float)m_Frame / m_Frames);
                if (m_Frame < m_Frames || !allowSceneActivation) return;
                if (m_Mode == LoadSceneMode.Single)
                {
                    foreach (var t in Lifecycle.s_Roots.ToArray())
                        if (!t.m_GameObject.m_DontDestroy) Lifecycle.DestroyNow(t.m_GameObject);
                    s_Active = m_Scene ?? "";
                }
                progress = 1f;
                isDone = true;
            }
        }
    }
}
