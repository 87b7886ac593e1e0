// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent, RectOffset, Event) - buttons answer clicks, nothing is drawn
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        DragUpdated = 9,
        DragPerform = 10,
        Ignore = 11,
        Used = 12,
        ValidateCommand = 13,
        ExecuteCommand = 14,
        DragExited = 15,
        ContextClick = 16
    }

    public sealed class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; } = EventType.Repaint;
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public bool command { get; set; }
        public string commandName { get; set; } = "";
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag || type == EventType.MouseMove; } }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

        public void Use() { type = EventType.Used; }
    }

    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1
    }

    public enum ImagePosition
    {
        ImageLeft = 0,
        ImageAbove = 1,
        ImageOnly = 2,
        TextOnly = 3
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }

        public Rect Add(Rect rect) { return new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical); }
        public Rect Remove(Rect rect) { return new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical); }

        internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }

        public override string ToString()
        {
            return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
        }
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";

        public static GUIContent none { get { return new GUIContent(""); } }

        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip ?? ""; }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
        public GUIContent(GUIContent src)
        {
            if (src == null) return;
            text = src.text;
            image = src.image;
            tooltip = src.tooltip;
        }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }

        internal GUIStyleState Copy() { return new GUIStyleState { textColor = textColor, background = background }; }
    }

    public class GUIStyle
    {
        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public GUIStyleState onFocused { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset overflow { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public TextClipping clipping { get; set; }
        public ImagePosition imagePosition { get; set; }
        public Vector2 contentOffset { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }

        public static GUIStyle none { get { return new GUIStyle(); } }

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = other.normal.Copy();
            hover = other.hover.Copy();
            active = other.active.Copy();
            focused = other.focused.Copy();
            onNormal = other.onNormal.Copy();
            onHover = other.onHover.Copy();
            onActive = other.onActive.Copy();
            onFocused = other.onFocused.Copy();
            border = other.border.Copy();
            margin = other.margin.Copy();
            padding = other.padding.Copy();
            overflow = other.overflow.Copy();
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            imagePosition = other.imagePosition;
            contentOffset = other.contentOffset;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
        }

        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.FindStyle(str) ?? new GUIStyle();
        }

        private float FontPixels { get { return fontSize > 0 ? fontSize : 16f; } }

        public float lineHeight { get { return FontPixels; } }

        /// <summary>Lines of the text when wrapped at about half the font size per character.</summary>
        internal int CountLines(string text, float width)
        {
            if (string.IsNullOrEmpty(text)) return 1;
            float charWidth = FontPixels * 0.5f;
            int perLine = wordWrap ? Math.Max(1, (int)((width - padding.horizontal) / charWidth)) : int.MaxValue;
            int lines = 0;
            foreach (string paragraph in text.Replace("\r", "").Split('\n'))
            {
                lines++;
                if (!wordWrap) continue;
                int len = 0;
                foreach (string word in paragraph.Split(' '))
                {
                    int w = word.Length;
                    if (len == 0)
                    {
                        len = w;
                    }
                    else if (len + 1 + w <= perLine)
                    {
                        len += 1 + w;
                    }
                    else
                    {
                        lines++;
                        len = w;
                    }
                    while (len > perLine)
                    {
                        lines++;
                        len -= perLine;
                    }
                }
            }
            return lines;
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0f) return fixedHeight;
            string text = content == null ? "" : content.text;
            float h = CountLines(text, width) * lineHeight;
            if (content != null && !ReferenceEquals(content.image, null) && content.image)
                h = Math.Max(h, content.image.height);
            return h + padding.vertical;
        }

        public Vector2 CalcSize(GUIContent content)
        {
            string text = content == null ? "" : content.text ?? "";
            float w = 0f;
            foreach (string line in text.Replace("\r", "").Split('\n')) w = Math.Max(w, line.Length * FontPixels * 0.5f);
            float h = (text.Split('\n').Length) * lineHeight;
            if (content != null && !ReferenceEquals(content.image, null) && content.image)
            {
                w += content.image.width;
                h = Math.Max(h, content.image.height);
            }
            return new Vector2(fixedWidth > 0f ? fixedWidth : w + padding.horizontal, fixedHeight > 0f ? fixedHeight : h + padding.vertical);
        }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            maxWidth = CalcSize(content).x;
            minWidth = Math.Min(maxWidth, FontPixels * 0.5f + padding.horizontal);
        }

        public override string ToString() { return "GUIStyle '" + name + "'"; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public sealed class GUISettings
    {
        public bool doubleClickSelectsWord { get; set; } = true;
        public bool tripleClickSelectsLine { get; set; } = true;
        public Color cursorColor { get; set; } = Color.white;
        public float cursorFlashSpeed { get; set; } = -1f;
        public Color selectionColor { get; set; } = new Color(0.5f, 0.5f, 1f);
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUISkin()
        {
            box = Make("box");
            button = Make("button");
            toggle = Make("toggle");
            label = Make("label");
            label.wordWrap = true;
            textField = Make("textfield");
            textArea = Make("textarea");
            textArea.wordWrap = true;
            window = Make("window");
            horizontalSlider = Make("horizontalslider");
            horizontalSliderThumb = Make("horizontalsliderthumb");
            verticalSlider = Make("verticalslider");
            verticalSliderThumb = Make("verticalsliderthumb");
            horizontalScrollbar = Make("horizontalscrollbar");
            verticalScrollbar = Make("verticalscrollbar");
            scrollView = Make("scrollview");
            customStyles = new GUIStyle[0];
            settings = new GUISettings();
        }

        private static GUIStyle Make(string name) { return new GUIStyle { name = name }; }

        public Font font { get; set; }
        public GUIStyle box { get; set; }
        public GUIStyle button { get; set; }
        public GUIStyle toggle { get; set; }
        public GUIStyle label { get; set; }
        public GUIStyle textField { get; set; }
        public GUIStyle textArea { get; set; }
        public GUIStyle window { get; set; }
        public GUIStyle horizontalSlider { get; set; }
        public GUIStyle horizontalSliderThumb { get; set; }
        public GUIStyle verticalSlider { get; set; }
        public GUIStyle verticalSliderThumb { get; set; }
        public GUIStyle horizontalScrollbar { get; set; }
        public GUIStyle verticalScrollbar { get; set; }
        public GUIStyle scrollView { get; set; }
        public GUIStyle[] customStyles { get; set; }
        public GUISettings settings { get; private set; }

        private IEnumerable<GUIStyle> AllStyles()
        {
            yield return box;
            yield return button;
            yield return toggle;
            yield return label;
            yield return textField;
            yield return textArea;
            yield return window;
            yield return horizontalSlider;
            yield return horizontalSliderThumb;
            yield return verticalSlider;
            yield return verticalSliderThumb;
            yield return horizontalScrollbar;
            yield return verticalScrollbar;
            yield return scrollView;
            if (customStyles != null)
                foreach (GUIStyle s in customStyles) yield return s;
        }

        /// <summary>The style of that name (built-in or custom, any case), or null.</summary>
        public GUIStyle FindStyle(string styleName)
        {
            if (styleName == null) return null;
            foreach (GUIStyle s in AllStyles())
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s == null)
            {
                Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
                return new GUIStyle();
            }
            return s;
        }
    }

    /// <summary>
    /// OnGUI runs once a frame. A Button or Toggle answers a left-button release this frame inside its
    /// rectangle (GUI coordinates: origin top-left); groups offset the rectangles; drawing does nothing.
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_defaultSkin;
        private static GUISkin s_skin;
        private static readonly List<Vector2> s_offsets = new List<Vector2>();
        private static Vector2 s_offset;
        private static string s_nextControlName;
        private static string s_focused = "";

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static string tooltip { get; set; } = "";
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static GUISkin skin
        {
            get
            {
                if (s_skin != null) return s_skin;
                if (s_defaultSkin == null)
                {
                    s_defaultSkin = new GUISkin();
                    s_defaultSkin.name = "GameSkin";
                }
                return s_defaultSkin;
            }
            set { s_skin = value; }
        }

        internal static void ResetState()
        {
            s_defaultSkin = null;
            s_focused = "";
            BeginCall();
            Event.current = new Event();
        }

        /// <summary>The frame's event from this frame's input.</summary>
        internal static void BeginFrame()
        {
            Event e = new Event();
            e.mousePosition = MouseGUI;
            e.delta = new Vector2(Engine.s_mouseDelta.x, -Engine.s_mouseDelta.y);
            e.shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            e.control = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
            e.alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
            if (Input.GetMouseButtonUp(0))
            {
                e.type = EventType.MouseUp;
                e.clickCount = 1;
            }
            else if (Input.GetMouseButtonDown(0))
            {
                e.type = EventType.MouseDown;
                e.clickCount = 1;
            }
            else if (Input.GetMouseButton(0))
            {
                e.type = EventType.MouseDrag;
            }
            else if (Engine.MouseWheel != 0f)
            {
                e.type = EventType.ScrollWheel;
                e.delta = new Vector2(0f, -Engine.MouseWheel * 3f);
            }
            else
            {
                foreach (KeyCode k in Engine.s_curKeys)
                {
                    if (Engine.s_prevKeys.Contains(k)) continue;
                    e.type = EventType.KeyDown;
                    e.keyCode = k;
                    break;
                }
                if (e.type != EventType.KeyDown) e.type = EventType.Repaint;
            }
            Event.current = e;
        }

        /// <summary>Before each script's OnGUI: the default skin, no groups, default colours.</summary>
        internal static void BeginCall()
        {
            s_skin = null;
            s_offsets.Clear();
            s_offset = Vector2.zero;
            s_nextControlName = null;
            color = Color.white;
            backgroundColor = Color.white;
            contentColor = Color.white;
            enabled = true;
            changed = false;
            depth = 0;
            matrix = Matrix4x4.identity;
        }

        private static Vector2 MouseGUI
        {
            get { return new Vector2(Engine.MousePosition.x, Screen.height - Engine.MousePosition.y); }
        }

        private static bool Inside(Rect position)
        {
            Rect r = new Rect(position.x + s_offset.x, position.y + s_offset.y, position.width, position.height);
            return r.Contains(MouseGUI);
        }

        private static bool Clicked(Rect position)
        {
            Event e = Event.current;
            if (!enabled || e == null || e.type != EventType.MouseUp || !Inside(position)) return false;
            e.Use();
            changed = true;
            return true;
        }

        private static void Control(Rect position)
        {
            string n = s_nextControlName;
            s_nextControlName = null;
            if (n != null && Input.GetMouseButtonDown(0) && Inside(position)) s_focused = n;
        }

        // ---- drawing (nothing) ----

        public static void Label(Rect position, string text) { Control(position); }
        public static void Label(Rect position, Texture image) { Control(position); }
        public static void Label(Rect position, GUIContent content) { Control(position); }
        public static void Label(Rect position, string text, GUIStyle style) { Control(position); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Control(position); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Control(position); }

        public static void Box(Rect position, string text) { Control(position); }
        public static void Box(Rect position, Texture image) { Control(position); }
        public static void Box(Rect position, GUIContent content) { Control(position); }
        public static void Box(Rect position, string text, GUIStyle style) { Control(position); }
        public static void Box(Rect position, Texture image, GUIStyle style) { Control(position); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Control(position); }

        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

        // ---- controls ----

        public static bool Button(Rect position, string text) { Control(position); return Clicked(position); }
        public static bool Button(Rect position, Texture image) { Control(position); return Clicked(position); }
        public static bool Button(Rect position, GUIContent content) { Control(position); return Clicked(position); }
        public static bool Button(Rect position, string text, GUIStyle style) { Control(position); return Clicked(position); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { Control(position); return Clicked(position); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { Control(position); return Clicked(position); }

        public static bool RepeatButton(Rect position, string text) { return RepeatButton(position, text, null); }
        public static bool RepeatButton(Rect position, string text, GUIStyle style)
        {
            Control(position);
            return enabled && Input.GetMouseButton(0) && Inside(position);
        }

        public static bool Toggle(Rect position, bool value, string text) { Control(position); return Clicked(position) ? !value : value; }
        public static bool Toggle(Rect position, bool value, Texture image) { Control(position); return Clicked(position) ? !value : value; }
        public static bool Toggle(Rect position, bool value, GUIContent content) { Control(position); return Clicked(position) ? !value : value; }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { Control(position); return Clicked(position) ? !value : value; }
        public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { Control(position); return Clicked(position) ? !value : value; }
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { Control(position); return Clicked(position) ? !value : value; }

        private static string Limit(string text, int maxLength)
        {
            if (text == null) return "";
            return maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        public static string TextField(Rect position, string text) { Control(position); return Limit(text, -1); }
        public static string TextField(Rect position, string text, int maxLength) { Control(position); return Limit(text, maxLength); }
        public static string TextField(Rect position, string text, GUIStyle style) { Control(position); return Limit(text, -1); }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { Control(position); return Limit(text, maxLength); }
        public static string PasswordField(Rect position, string password, char maskChar) { Control(position); return Limit(password, -1); }
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { Control(position); return Limit(password, maxLength); }
        public static string TextArea(Rect position, string text) { Control(position); return Limit(text, -1); }
        public static string TextArea(Rect position, string text, int maxLength) { Control(position); return Limit(text, maxLength); }
        public static string TextArea(Rect position, string text, GUIStyle style) { Control(position); return Limit(text, -1); }
        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { Control(position); return Limit(text, maxLength); }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Control(position);
            if (!enabled || !Input.GetMouseButton(0) || !Inside(position) || position.width <= 0f) return value;
            float t = Mathf.Clamp01((MouseGUI.x - (position.x + s_offset.x)) / position.width);
            changed = true;
            return leftValue + (rightValue - leftValue) * t;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            return HorizontalSlider(position, value, leftValue, rightValue);
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
        {
            Control(position);
            if (!enabled || !Input.GetMouseButton(0) || !Inside(position) || position.height <= 0f) return value;
            float t = Mathf.Clamp01((MouseGUI.y - (position.y + s_offset.y)) / position.height);
            changed = true;
            return topValue + (bottomValue - topValue) * t;
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
        {
            return VerticalSlider(position, value, topValue, bottomValue);
        }

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            Control(position);
            if (texts == null || texts.Length == 0 || !Clicked(position)) return selected;
            float w = position.width / texts.Length;
            return Mathf.Clamp((int)((MouseGUI.x - (position.x + s_offset.x)) / w), 0, texts.Length - 1);
        }

        // ---- groups ----

        public static void BeginGroup(Rect position) { Push(new Vector2(position.x, position.y)); }
        public static void BeginGroup(Rect position, string text) { BeginGroup(position); }
        public static void BeginGroup(Rect position, Texture image) { BeginGroup(position); }
        public static void BeginGroup(Rect position, GUIContent content) { BeginGroup(position); }
        public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position); }
        public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position); }
        public static void BeginGroup(Rect position, Texture image, GUIStyle style) { BeginGroup(position); }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) { BeginGroup(position); }
        public static void EndGroup() { Pop(); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Push(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            return BeginScrollView(position, scrollPosition, viewRect);
        }

        public static void EndScrollView() { Pop(); }

        private static void Push(Vector2 delta)
        {
            s_offsets.Add(s_offset);
            s_offset += delta;
        }

        private static void Pop()
        {
            if (s_offsets.Count == 0) return;
            s_offset = s_offsets[s_offsets.Count - 1];
            s_offsets.RemoveAt(s_offsets.Count - 1);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Push(new Vector2(clientRect.x, clientRect.y));
            try
            {
                if (func != null) func(id);
            }
            finally
            {
                Pop();
            }
            return clientRect;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            return Window(id, clientRect, func, text);
        }

        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void FocusWindow(int windowID) { }
        public static void BringWindowToFront(int windowID) { }

        // ---- focus ----

        public static void SetNextControlName(string name) { s_nextControlName = name; }
        public static string GetNameOfFocusedControl() { return s_focused; }
        public static void FocusControl(string name) { s_focused = name ?? ""; }
    }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }

        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
    }
}
