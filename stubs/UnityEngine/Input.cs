// Stand-in for the Unity engine: Input (mouse, keys, wheel and touches as the host sets them through Engine)
using System;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static bool s_multiTouchEnabled = true;

        public static Vector3 mousePosition { get { return Engine.MousePosition; } }

        public static bool mousePresent { get { return true; } }

        public static bool multiTouchEnabled
        {
            get { return s_multiTouchEnabled; }
            set { s_multiTouchEnabled = value; }
        }

        public static Touch[] touches
        {
            get
            {
                Touch[] t = Engine.Touches ?? new Touch[0];
                return (Touch[])t.Clone();
            }
        }

        public static int touchCount { get { return Engine.Touches == null ? 0 : Engine.Touches.Length; } }

        public static Touch GetTouch(int index)
        {
            Touch[] t = Engine.Touches;
            if (t == null || index < 0 || index >= t.Length) throw new ArgumentException("Index out of bounds.");
            return t[index];
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < Engine.s_curButtons.Length && Engine.s_curButtons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < Engine.s_curButtons.Length && Engine.s_curButtons[button] && !Engine.s_prevButtons[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < Engine.s_curButtons.Length && !Engine.s_curButtons[button] && Engine.s_prevButtons[button];
        }

        public static bool GetKey(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) return GetMouseButton(key - KeyCode.Mouse0);
            return Engine.s_curKeys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) return GetMouseButtonDown(key - KeyCode.Mouse0);
            return Engine.s_curKeys.Contains(key) && !Engine.s_prevKeys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) return GetMouseButtonUp(key - KeyCode.Mouse0);
            return !Engine.s_curKeys.Contains(key) && Engine.s_prevKeys.Contains(key);
        }

        public static bool GetKey(string name) { return GetKey(ParseKey(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(ParseKey(name)); }

        private static KeyCode ParseKey(string name)
        {
            KeyCode k;
            string n = (name ?? "").Replace(" ", "");
            if (n.Length == 1 && char.IsLetter(n[0])) n = n.ToUpperInvariant();
            if (n.Length == 1 && char.IsDigit(n[0])) n = "Alpha" + n;
            if (name == "esc") n = "Escape";
            if (Enum.TryParse(n, true, out k)) return k;
            return KeyCode.None;
        }

        public static bool anyKey
        {
            get
            {
                if (Engine.s_curKeys.Count > 0) return true;
                foreach (bool b in Engine.s_curButtons) if (b) return true;
                return false;
            }
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode k in Engine.s_curKeys) if (!Engine.s_prevKeys.Contains(k)) return true;
                for (int i = 0; i < Engine.s_curButtons.Length; i++)
                    if (Engine.s_curButtons[i] && !Engine.s_prevButtons[i]) return true;
                return false;
            }
        }

        public static string inputString { get { return ""; } }

        /// <summary>Fire1 is the left mouse button, Fire2 the right, Fire3 the middle, Jump space.</summary>
        public static bool GetButton(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return GetMouseButton(0);
                case "Fire2": return GetMouseButton(1);
                case "Fire3": return GetMouseButton(2);
                case "Jump": return GetKey(KeyCode.Space);
                case "Submit": return GetKey(KeyCode.Return);
                case "Cancel": return GetKey(KeyCode.Escape);
                default: return false;
            }
        }

        public static bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return GetMouseButtonDown(0);
                case "Fire2": return GetMouseButtonDown(1);
                case "Fire3": return GetMouseButtonDown(2);
                case "Jump": return GetKeyDown(KeyCode.Space);
                case "Submit": return GetKeyDown(KeyCode.Return);
                case "Cancel": return GetKeyDown(KeyCode.Escape);
                default: return false;
            }
        }

        public static bool GetButtonUp(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return GetMouseButtonUp(0);
                case "Fire2": return GetMouseButtonUp(1);
                case "Fire3": return GetMouseButtonUp(2);
                case "Jump": return GetKeyUp(KeyCode.Space);
                case "Submit": return GetKeyUp(KeyCode.Return);
                case "Cancel": return GetKeyUp(KeyCode.Escape);
                default: return false;
            }
        }

        /// <summary>"Mouse ScrollWheel" is Engine.MouseWheel; "Mouse X"/"Mouse Y" the mouse movement this frame (pixels / 10); "Horizontal"/"Vertical" the arrow keys.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return Engine.MouseWheel;
                case "Mouse X": return Engine.s_mouseDelta.x * 0.1f;
                case "Mouse Y": return Engine.s_mouseDelta.y * 0.1f;
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                default: return 0f;
            }
        }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }

        public static void ResetInputAxes()
        {
            Array.Clear(Engine.s_curButtons, 0, Engine.s_curButtons.Length);
            Array.Clear(Engine.s_prevButtons, 0, Engine.s_prevButtons.Length);
            Engine.s_curKeys.Clear();
            Engine.s_prevKeys.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        RightApple = 309,
        LeftCommand = 310,
        LeftApple = 310,
        LeftWindows = 311,
        RightWindows = 312,
        AltGr = 313,
        Help = 315,
        Print = 316,
        SysReq = 317,
        Break = 318,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
    }
}
