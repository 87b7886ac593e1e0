// Stand-in for the Unity engine: Time (game time scaled by timeScale, real time unscaled; both advance only in Engine.Frame)
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.s_time; } }
        public static float deltaTime { get { return Engine.s_deltaTime; } }
        public static float smoothDeltaTime { get { return Engine.s_smoothDeltaTime; } }
        public static float realtimeSinceStartup { get { return Engine.s_realtime; } }

        public static float timeScale
        {
            get { return Engine.s_timeScale; }
            set { Engine.s_timeScale = value < 0f ? 0f : value; }
        }
    }
}
