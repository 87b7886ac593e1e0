// Stand-in for the Unity engine: the player itself - host hooks, scene loading and the frame loop
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does around the scripts: the host drives scenes, frames and input through
    /// these members. Everything else in this assembly is the Unity API as the scripts use it.
    /// </summary>
    public static partial class Engine
    {
        static Engine()
        {
            // Numbers print the same on every machine, as the game's text expects ("1.5", not "1,5").
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>Creates the objects of the named scene; called inside a scene load.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Build order, for Application.LoadLevel(int) and loadedLevel; unknown names are appended.</summary>
        public static readonly List<string> SceneNames = new List<string>();

        /// <summary>Every Debug.Log line, opened URL, scene load and script exception.</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>What Application.platform returns.</summary>
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;

        /// <summary>Mouse position in screen pixels, origin bottom-left.</summary>
        public static Vector3 MousePosition;

        /// <summary>Input.GetAxis("Mouse ScrollWheel"); cleared at the end of each frame.</summary>
        public static float MouseWheel;

        /// <summary>Input.touches.</summary>
        public static Touch[] Touches = new Touch[0];

        /// <summary>The IMGUI buttons, labels and text fields that the last frame's OnGUI calls drew, with the point to tap.</summary>
        public static readonly List<string> Drawn = new List<string>();

        internal static int s_screenWidth = 1024;
        internal static int s_screenHeight = 768;

        // input: raw state set by the host, current and previous frame as the scripts see them
        internal static readonly bool[] s_rawButtons = new bool[7];
        internal static readonly bool[] s_curButtons = new bool[7];
        internal static readonly bool[] s_prevButtons = new bool[7];
        internal static readonly HashSet<KeyCode> s_rawKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_curKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_prevKeys = new HashSet<KeyCode>();

        // time
        internal static float s_time;
        internal static float s_deltaTime;
        internal static float s_smoothDeltaTime;
        internal static float s_timeScale = 1f;
        internal static float s_realtime;
        internal static int s_frameCount;

        // scenes
        internal static string s_loadedLevelName = "";
        internal static int s_loadedLevel;
        internal static string s_pendingLevel;
        internal static bool s_building;

        internal enum Phase
        {
            Idle,
            Input,
            FixedUpdate,
            Start,
            Update,
            Coroutines,
            LateUpdate,
            GUI,
            EndOfFrame,
            Destroy,
            Load
        }

        internal static Phase s_phase = Phase.Idle;

        public static void SetScreen(int width, int height)
        {
            s_screenWidth = width;
            s_screenHeight = height;
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (button >= 0 && button < s_rawButtons.Length) s_rawButtons[button] = pressed;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) s_rawKeys.Add(key);
            else s_rawKeys.Remove(key);
        }

        /// <summary>Sends OnApplicationPause(paused) to the scripts, as the player does when the app goes to the background.</summary>
        public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_awakened || !mb.m_gameObject.IsLive) continue;
                Messages.Send(mb, message, arg);
            }
        }

        /// <summary>Disables and destroys every object, as the player does when it ends.</summary>
        public static void DestroyAll()
        {
            s_building = false;
            // Scripts' OnDisable/OnDestroy may create objects; destroy until none is left.
            for (int round = 0; round < 10; round++)
            {
                GameObject[] all = s_gameObjects.ToArray();
                bool any = false;
                foreach (GameObject go in all)
                {
                    if (go.m_destroyed || !ReferenceEquals(go.m_transform.m_parent, null)) continue;
                    any = true;
                    DestroyGameObjectNow(go);
                }
                foreach (GameObject go in all)
                {
                    if (go.m_destroyed) continue;
                    any = true;
                    DestroyGameObjectNow(go);
                }
                Compact();
                if (!any) break;
            }
        }

        /// <summary>
        /// Destroys every object (running OnDisable/OnDestroy), clears pending work, time, input and the
        /// quit flag, sets the platform and the screen back to their defaults; PlayerPrefs now live in
        /// prefsPath (null: a file in the user's application-data folder).
        /// </summary>
        public static void Reset(string prefsPath)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            DestroyAll();
            s_pendingLevel = null;
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_tickers.Clear();
            s_cameras.Clear();
            s_colliders.Clear();
            s_bodies.Clear();
            s_startQueue.Clear();
            s_pendingDestroys.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            MouseEvents.Clear();

            s_time = 0f;
            s_deltaTime = 0f;
            s_smoothDeltaTime = 0f;
            s_timeScale = 1f;
            s_realtime = 0f;
            s_frameCount = 0;

            Array.Clear(s_rawButtons, 0, s_rawButtons.Length);
            Array.Clear(s_curButtons, 0, s_curButtons.Length);
            Array.Clear(s_prevButtons, 0, s_prevButtons.Length);
            s_rawKeys.Clear();
            s_curKeys.Clear();
            s_prevKeys.Clear();
            MousePosition = Vector3.zero;
            MouseWheel = 0f;
            Touches = new Touch[0];
            Input.s_multiTouchEnabled = true;

            QuitRequested = false;
            Platform = RuntimePlatform.WindowsPlayer;
            s_screenWidth = 1024;
            s_screenHeight = 768;
            s_loadedLevelName = "";
            s_loadedLevel = 0;
            Application.s_targetFrameRate = -1;
            GUI.ResetState();
            PlayerPrefs.UsePath(prefsPath);
            s_phase = Phase.Idle;
        }

        /// <summary>
        /// Loads a scene now: destroys the scene objects that are not DontDestroyOnLoad, calls SceneBuilder
        /// while Awake is deferred, then runs Awake and OnEnable for every new active object.
        /// </summary>
        public static void LoadScene(string name)
        {
            Print("Load scene: " + name);
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (go.m_destroyed || go.m_isPrefab) continue;
                if (!ReferenceEquals(go.m_transform.m_parent, null)) continue;
                if (go.m_dontDestroyOnLoad) continue;
                DestroyGameObjectNow(go);
            }
            Compact();

            int index = SceneNames.IndexOf(name);
            if (index < 0)
            {
                SceneNames.Add(name);
                index = SceneNames.Count - 1;
            }
            s_loadedLevel = index;
            s_loadedLevelName = name;

            s_building = true;
            try
            {
                Action<string> builder = SceneBuilder;
                if (builder != null) builder(name);
            }
            finally
            {
                s_building = false;
            }

            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (go.m_destroyed) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null)) Sync(mb);
                }
            }
            Broadcast("OnLevelWasLoaded", index);
        }

        /// <summary>One frame of dt seconds of real time (dt * Time.timeScale of game time).</summary>
        public static void Frame(float dt = 1f / 30f)
        {
            if (dt < 0f) dt = 0f;
            s_frameCount++;
            s_realtime += dt;
            s_deltaTime = dt * s_timeScale;
            s_time += s_deltaTime;
            s_smoothDeltaTime = s_frameCount == 1 ? s_deltaTime : s_smoothDeltaTime * 0.8f + s_deltaTime * 0.2f;

            s_phase = Phase.Input;
            Array.Copy(s_curButtons, s_prevButtons, s_curButtons.Length);
            Array.Copy(s_rawButtons, s_curButtons, s_rawButtons.Length);
            s_prevKeys.Clear();
            s_prevKeys.UnionWith(s_curKeys);
            s_curKeys.Clear();
            s_curKeys.UnionWith(s_rawKeys);
            MouseEvents.Process();

            s_phase = Phase.FixedUpdate;
            CallAll("FixedUpdate");
            foreach (Rigidbody body in s_bodies.ToArray())
                if (!body.m_destroyed && body.m_gameObject.IsLive) body.Step(s_deltaTime);
            Coroutines.RunPhase(Phase.FixedUpdate);

            s_phase = Phase.Start;
            RunStarts();

            s_phase = Phase.Update;
            CallAll("Update");
            TickEngineComponents(s_deltaTime);

            s_phase = Phase.Coroutines;
            Invokes.Run();
            Coroutines.RunPhase(Phase.Coroutines);

            s_phase = Phase.LateUpdate;
            CallAll("LateUpdate");

            s_phase = Phase.GUI;
            GUI.BeginFrame();
            CallOnGUI();

            s_phase = Phase.EndOfFrame;
            Coroutines.RunPhase(Phase.EndOfFrame);

            s_phase = Phase.Destroy;
            ProcessDestroys();

            s_phase = Phase.Load;
            for (int i = 0; i < 10 && s_pendingLevel != null; i++)
            {
                string level = s_pendingLevel;
                s_pendingLevel = null;
                LoadScene(level);
            }
            MouseWheel = 0f;
            s_phase = Phase.Idle;
        }

        /// <summary>
        /// Runs frames of the given length (1/30 s by default) for the given number of seconds of game
        /// clock; while an HTTP request is in flight, each frame also takes its time on the real clock.
        /// </summary>
        public static void Run(float seconds, float frame = 1f / 30f)
        {
            int frames = (int)Math.Ceiling(seconds / frame - 1e-4f);
            for (int i = 0; i < frames; i++)
            {
                if (WWW.s_inFlight > 0) System.Threading.Thread.Sleep((int)(frame * 1000));
                Frame(frame);
            }
        }

        /// <summary>
        /// Marks a hierarchy as a prefab asset: not in the scene (no Find, no messages, never destroyed by a
        /// scene load). Instantiate copies of it come out active.
        /// </summary>
        public static void MakePrefab(GameObject go)
        {
            if (Object.IsNull(go)) return;
            if (!ReferenceEquals(go.m_transform.m_parent, null))
            {
                go.m_transform.m_parent.m_children.Remove(go.m_transform);
                go.m_transform.m_parent = null;
            }
            go.m_activeSelf = true;
            SetPrefabFlag(go.m_transform, true);
            SyncTree(go);
        }

        internal static void Print(string line)
        {
            Action<string> o = Output;
            if (o != null) o(line);
        }

        internal static void LogException(Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- frame steps ----

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_enabledState || !mb.m_started) continue;
                Messages.Call(mb, message);
            }
        }

        private static void CallOnGUI()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_enabledState || !mb.m_started) continue;
                if (Messages.Find(mb.GetType(), "OnGUI", false) == null) continue;
                GUI.BeginCall();
                Messages.Call(mb, "OnGUI");
            }
        }

        private static void RunStarts()
        {
            for (int round = 0; round < 100 && s_startQueue.Count > 0; round++)
            {
                MonoBehaviour[] batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_startQueued = false;
                    if (mb.m_destroyed || mb.m_started || !mb.m_enabledState) continue;
                    mb.m_started = true;
                    object result = Messages.CallWithResult(mb, "Start");
                    System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                    if (routine != null && !mb.m_destroyed && mb.m_gameObject.IsLive)
                        Coroutines.Start(mb, routine, "Start");
                }
            }
        }

        private static void TickEngineComponents(float dt)
        {
            foreach (Component c in s_tickers.ToArray())
            {
                if (c.m_destroyed || !c.m_gameObject.IsLive) continue;
                Behaviour b = c as Behaviour;
                if (!ReferenceEquals(b, null) && !b.m_enabled) continue;
                try
                {
                    c.EngineTick(dt);
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }
    }
}
