// Stand-in for the Unity engine: Debug (log lines go to Engine.Output) and Random (System.Random)
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false in this stub. Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Engine.Print(Text(message)); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + Text(message)); }
        public static void LogError(object message) { Engine.Print("Error: " + Text(message)); }

        /// <summary>
        /// Draws nothing in this stub. Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class Random
    {
        private static int s_seed = Environment.TickCount;
        private static System.Random s_rng = new System.Random(s_seed);

        /// <summary>In [0, 1], both ends included.</summary>
        public static float value { get { return (float)(s_rng.Next(0, (1 << 24) + 1) / (double)(1 << 24)); } }

        /// <summary>In [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>In [min, max): max is excluded.</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return s_rng.Next(min, max);
            return s_rng.Next(max + 1, min + 1);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
