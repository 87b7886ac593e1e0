// Stand-in for the Unity engine: Input (mouse, keys, wheel and touches as the host sets them through Engine)
using System;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static bool s_multiTouchEnabled = true;

        public static Vector3 mousePosition { get { return Engine.MousePosition; } }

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
            return Engine.s_curKeys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.s_curKeys.Contains(key) && !Engine.s_prevKeys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !Engine.s_curKeys.Contains(key) && Engine.s_prevKeys.Contains(key);
        }

        public static bool GetButtonDown(string buttonName)
        {
            // Only Fire1 is known here, read as a press of the left mouse button; other names give
            // false, while Unity reads them from the Input Manager and throws ArgumentException
            // for a button that is not set up.
            switch (buttonName)
            {
                case "Fire1": return GetMouseButtonDown(0);
                default: return false;
            }
        }

        public static float GetAxis(string axisName)
        {
            // Only the mouse scroll wheel axis is answered here; other names give 0 rather than
            // Unity's ArgumentException for an axis that is not set up.
            switch (axisName)
            {
                case "Mouse ScrollWheel": return Engine.MouseWheel;
                default: return 0f;
            }
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Plus = 43,
        Minus = 45,
        Equals = 61,
        Underscore = 95,
        KeypadMinus = 269,
        KeypadPlus = 270,
        LeftShift = 304,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308
    }
}
