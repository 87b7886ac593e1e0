// Stand-in for the Unity engine: Application, Screen and SystemInfo
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        internal static int s_targetFrameRate = -1;

        /// <summary>
        /// Always true in this stub; in Unity it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static int loadedLevel { get { return Engine.s_loadedLevel; } }
        public static string loadedLevelName { get { return Engine.s_loadedLevelName; } }

        public static int targetFrameRate
        {
            get { return s_targetFrameRate; }
            set { s_targetFrameRate = value; }
        }

        /// <summary>Loads the scene at the end of the current frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.s_pendingLevel = name;
        }

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.SceneNames.Count)
            {
                Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.s_pendingLevel = Engine.SceneNames[index];
        }

        public static void OpenURL(string url)
        {
            // Only prints the address here; Unity opens it in the system browser or handler.
            Engine.Print("Open URL: " + url);
        }

        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit", null);
        }
    }

    public static class Screen
    {
        public static int width { get { return Engine.s_screenWidth; } }
        public static int height { get { return Engine.s_screenHeight; } }
    }

    public static class SystemInfo
    {
        private static string s_id;

        /// <summary>A fixed string per machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id == null)
                {
                    using (SHA1 sha = SHA1.Create())
                    {
                        // Hashed from machine and user names here; Unity reads device or hardware
                        // identifiers.
                        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                        StringBuilder sb = new StringBuilder();
                        foreach (byte b in hash) sb.Append(b.ToString("x2"));
                        s_id = sb.ToString();
                    }
                }
                return s_id;
            }
        }
    }
}
