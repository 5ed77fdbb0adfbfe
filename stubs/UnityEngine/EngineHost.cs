// Not a Unity type: the host's handle on the engine stand-in (runs frames, feeds input, builds scenes).
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        #region Fields
        public const float FrameTime = 0.02f;
        // Timed waits end within this much of their time (sums of float frame steps fall just short).
        internal const float Epsilon = 1e-4f;

        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        #endregion

        #region Frames
        // One whole frame in Unity's order.
        public static void Frame()
        {
            Time.frameCount++;
            // Unscaled time always moves on by FrameTime per frame, where in Unity a frame lasts
            // as long as it takes to run.
            Time._unscaledTime += FrameTime;
            Time._time += Time.deltaTime;
            RunStarts();
            if (Time.timeScale > 0f)
            {
                // One FixedUpdate and one physics step per frame while time runs; Unity runs as
                // many fixed steps as the elapsed time calls for, which can be none or several.
                Send("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                RunStarts();
            }
            Send("Update");
            Coroutine.RunAll(false);
            Send("LateUpdate");
            Send("OnGUI");
            Coroutine.RunAll(true);
            RunDestroys();
            SceneManager.LoadPending();
            Input._down = false;
            Input._up = false;
            Input._key = KeyCode.None;
        }

        public static void RunSeconds(float seconds)
        {
            for (float t = 0f; t < seconds - FrameTime / 2f; t += FrameTime)
            {
                Frame();
            }
        }

        private static void RunStarts()
        {
            bool found = true;
            while (found)
            {
                found = false;
                foreach (var behaviour in MonoBehaviour._unstarted.ToArray())
                {
                    if (behaviour.Running)
                    {
                        behaviour._started = true;
                        MonoBehaviour._unstarted.Remove(behaviour);
                        behaviour.Call("Start", null);
                        found = true;
                    }
                }
            }
        }

        // A behaviour enabled during the pass gets the message from the next frame on, as in Unity.
        private static void Send(string message)
        {
            foreach (var behaviour in System.Array.FindAll(MonoBehaviour.Receivers(message), b => b._started && b.Running))
            {
                if (behaviour.Running)
                {
                    behaviour.Call(message, null);
                }
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (var behaviour in MonoBehaviour.Receivers(message))
            {
                if (behaviour.Running)
                {
                    behaviour.Call(message, arg);
                }
            }
        }
        #endregion

        #region Input and application events
        public static void SetMouse(bool held, Vector3 position)
        {
            Input._down |= held && !Input._held;
            Input._up |= !held && Input._held;
            Input._held = held;
            Input.mousePosition = position;
        }

        public static void PressKey(KeyCode key)
        {
            Input._key = key;
        }

        public static void SetFocus(bool focus)
        {
            SendToAll("OnApplicationFocus", focus);
        }

        public static void SetPause(bool pause)
        {
            SendToAll("OnApplicationPause", pause);
            if (pause)
            {
                PlayerPrefs.Save();
            }
        }

        public static void Quit()
        {
            Application.Quit();
        }

        // A fresh engine: every object dropped (no messages), time, input, scene, prefs cache and quit flag reset.
        public static void Reset()
        {
            foreach (var go in GameObject._all)
            {
                go._destroyed = true;
                foreach (var c in go._components)
                {
                    c._destroyed = true;
                }
            }
            GameObject._all.Clear();
            GameObject.Version++;
            MonoBehaviour.Clear();
            Coroutine._all.Clear();
            _destroys.Clear();
            GameObject.Suspend = 0;
            GameObject.SceneBuilding = false;
            SceneManager.Reset();
            Time._time = 0.0;
            Time._unscaledTime = 0.0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input._held = false;
            Input._down = false;
            Input._up = false;
            Input._key = KeyCode.None;
            Input.mousePosition = Vector3.zero;
            Application.isQuitRequested = false;
            PlayerPrefs.Drop();
        }
        #endregion

        #region Scenes and prefabs
        public static void BeginScene()
        {
            GameObject.SceneBuilding = true;
        }

        // Awake then OnEnable for every active object's components, in creation order.
        public static void EndScene()
        {
            GameObject.SceneBuilding = false;
            foreach (var go in GameObject._all.ToArray())
            {
                foreach (var c in go._components.ToArray())
                {
                    var behaviour = c as MonoBehaviour;
                    if (behaviour != null)
                    {
                        behaviour.Activate();
                    }
                }
            }
        }

        public static void MakePrefab(GameObject root)
        {
            if (root.activeInHierarchy)
            {
                root.DeactivateTree();
            }
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject._isAsset = true;
                GameObject.Version++;
            }
        }
        #endregion

        #region Destroys
        internal static void ScheduleDestroy(Object obj, float time)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        private static void RunDestroys()
        {
            var due = _destroys.FindAll(d => d.Value <= Time.time + Epsilon);
            _destroys.RemoveAll(d => d.Value <= Time.time + Epsilon);
            foreach (var d in due)
            {
                DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    go.DeactivateTree();
                }
                DestroyTree(go);
                var parent = go.transform._parent;
                if (parent != null)
                {
                    parent._children.Remove(go.transform);
                }
                return;
            }
            var component = obj as Component;
            // Nothing here stops a Transform from being destroyed; Unity refuses that and logs an
            // error.
            if (component != null)
            {
                DestroyComponent(component, true);
                component.gameObject._components.Remove(component);
                GameObject.Version++;
            }
            obj._destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                DestroyComponent(c, false);
            }
            foreach (var child in go.transform._children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go._destroyed = true;
            GameObject._all.Remove(go);
            GameObject.Version++;
        }

        private static void DestroyComponent(Component component, bool disable)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                if (disable)
                {
                    behaviour.Deactivate();
                }
                if (behaviour._awoken)
                {
                    behaviour.Call("OnDestroy", null);
                }
                MonoBehaviour.Unregister(behaviour);
            }
            component._destroyed = true;
        }
        #endregion
    }
}
