// Stand-in for Unity's Time: a fixed step per frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;

        public static float unscaledDeltaTime
        {
            get { return EngineHost.FrameTime; }
        }

        public static float deltaTime
        {
            get { return EngineHost.FrameTime * timeScale; }
        }

        public static float fixedDeltaTime
        {
            get { return EngineHost.FrameTime * timeScale; }
        }

        // Kept in double so long runs do not drift.
        internal static double _time;
        internal static double _unscaledTime;

        public static float time
        {
            get { return (float)_time; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)_unscaledTime; }
        }

        public static int frameCount { get; internal set; }
    }
}
