// Stand-in for Unity's UnityEngine.SceneManagement: one scene at a time, loaded at the end of the frame
// (an async load a few frames later, as on a device).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene _active = new Scene { name = string.Empty };
        internal static string _pending;
        internal static int _pendingFrames;

        private const int AsyncLoadFrames = 5;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            _pending = sceneName;
            _pendingFrames = 0;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            _pending = sceneName;
            _pendingFrames = AsyncLoadFrames;
            return new AsyncOperation();
        }

        // Runs the pending load: every root object not kept is destroyed, then sceneLoaded is raised.
        internal static void LoadPending()
        {
            if (_pending == null || _pendingFrames-- > 0)
            {
                return;
            }
            var sceneName = _pending;
            _pending = null;
            foreach (var go in GameObject._all.ToArray())
            {
                if (!go._destroyed && go.transform.parent == null && !go._isAsset && !go._dontDestroyOnLoad)
                {
                    EngineHost.DestroyNow(go);
                }
            }
            _active = new Scene { name = sceneName };
            if (sceneLoaded != null)
            {
                sceneLoaded(_active, LoadSceneMode.Single);
            }
        }

        internal static void Reset()
        {
            _active = new Scene { name = string.Empty };
            _pending = null;
            sceneLoaded = null;
        }
    }
}
