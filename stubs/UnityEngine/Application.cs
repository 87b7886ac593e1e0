// Stand-in for the Unity engine: Application, Screen and SystemInfo
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        XBOX360 = 10,
        PS3 = 9,
        Android = 11,
        NaCl = 12,
        LinuxPlayer = 13,
        FlashPlayer = 15,
        MetroPlayerX86 = 18,
        MetroPlayerX64 = 19,
        MetroPlayerARM = 20,
        WP8Player = 21,
        BB10Player = 22
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        internal static int s_targetFrameRate = -1;

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer
        {
            get { return Engine.Platform == RuntimePlatform.WindowsWebPlayer || Engine.Platform == RuntimePlatform.OSXWebPlayer; }
        }
        public static bool isMobilePlatform
        {
            get { return Engine.Platform == RuntimePlatform.IPhonePlayer || Engine.Platform == RuntimePlatform.Android || Engine.Platform == RuntimePlatform.WP8Player; }
        }
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static bool isLoadingLevel { get { return Engine.s_loading; } }
        public static int loadedLevel { get { return Engine.s_loadedLevel; } }
        public static string loadedLevelName { get { return Engine.s_loadedLevelName; } }
        public static int levelCount { get { return Engine.SceneNames.Count; } }
        public static bool runInBackground { get; set; }
        public static string unityVersion { get { return "4.0.0"; } }
        public static string absoluteURL { get { return ""; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static int targetFrameRate
        {
            get { return s_targetFrameRate; }
            set { s_targetFrameRate = value; }
        }

        public static string persistentDataPath
        {
            get { return Path.GetDirectoryName(PlayerPrefs.FilePath) ?? Path.GetTempPath(); }
        }

        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }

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
            Engine.Print("Open URL: " + url);
        }

        /// <summary>Sets Engine.QuitRequested and sends OnApplicationQuit to the scripts (once).</summary>
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit", null);
        }

        public static void CancelQuit() { Engine.QuitRequested = false; }

        public static void ExternalCall(string functionName, params object[] args) { }
        public static void ExternalEval(string script) { }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get { return Engine.s_screenWidth; } }
        public static int height { get { return Engine.s_screenHeight; } }
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Engine.SetScreen(width, height);
            fullScreen = fullscreen;
        }
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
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
                        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                        StringBuilder sb = new StringBuilder();
                        foreach (byte b in hash) sb.Append(b.ToString("x2"));
                        s_id = sb.ToString();
                    }
                }
                return s_id;
            }
        }

        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static DeviceType deviceType { get { return Application.isMobilePlatform ? DeviceType.Handheld : DeviceType.Desktop; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsAccelerometer { get { return Application.isMobilePlatform; } }
    }
}
