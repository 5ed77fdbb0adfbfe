// Stand-in for Unity's Input and Screen: the primary mouse button and keys the host feeds; no touches.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public int fingerId { get; }

        public Vector2 position { get; }

        public TouchPhase phase { get; }
    }

    public static class Input
    {
        internal static bool _held;
        internal static bool _down;
        internal static bool _up;
        internal static KeyCode _key;

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == _key;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1080 by 1920 in this stub, unlike Unity, where they report
        /// the current screen or window size in pixels.
        /// </summary>
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }
}
