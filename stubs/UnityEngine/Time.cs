// Stand-in for the Unity engine: Time (game time scaled by timeScale, real time unscaled; both advance only in Engine.Frame)
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.s_time; } }
        public static float deltaTime { get { return Engine.s_deltaTime; } }
        public static float smoothDeltaTime { get { return Engine.s_smoothDeltaTime; } }
        public static float unscaledDeltaTime { get { return Engine.s_unscaledDeltaTime; } }
        public static float unscaledTime { get { return Engine.s_realtime; } }
        public static float realtimeSinceStartup { get { return Engine.s_realtime; } }
        public static float timeSinceLevelLoad { get { return Engine.s_time - Engine.s_levelLoadTime; } }
        public static float fixedTime { get { return Engine.s_time; } }
        public static int frameCount { get { return Engine.s_frameCount; } }

        public static float timeScale
        {
            get { return Engine.s_timeScale; }
            set { Engine.s_timeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return Engine.s_fixedDeltaTime; }
            set { Engine.s_fixedDeltaTime = value; }
        }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int captureFramerate { get; set; }
    }
}
