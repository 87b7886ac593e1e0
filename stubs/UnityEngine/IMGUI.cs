// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent, RectOffset, Event) - buttons answer clicks, nothing is drawn; the controls of the last frame are listed for the host's show
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseUp = 1,
        Repaint = 7,
        Used = 12
    }

    public sealed class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; } = EventType.Repaint;

        public void Use() { type = EventType.Used; }
    }

    public enum TextClipping
    {
        Clip = 1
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

        internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public Texture image { get; set; }

        public GUIContent(string text) { this.text = text ?? ""; }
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
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset overflow { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public TextClipping clipping { get; set; }
        public float fixedHeight { get; set; }

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = other.normal.Copy();
            padding = other.padding.Copy();
            overflow = other.overflow.Copy();
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            clipping = other.clipping;
            fixedHeight = other.fixedHeight;
        }

        private float FontPixels { get { return fontSize > 0 ? fontSize : 16f; } }

        public float lineHeight { get { return FontPixels; } }

        /// <summary>Lines of the text when wrapped at about half the font size per character.</summary>
        internal int CountLines(string text, float width)
        {
            if (string.IsNullOrEmpty(text)) return 1;
            // Text width is estimated at half the font size per character, with 16 pixels used
            // when fontSize is 0, while Unity measures the text with the style's actual font.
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
    }

    public class ScriptableObject : Object
    {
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
        }

        private static GUIStyle Make(string name) { return new GUIStyle { name = name }; }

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
    }

    /// <summary>
    /// OnGUI runs once a frame. A Button or Toggle answers a left-button release this frame inside its
    /// rectangle (GUI coordinates: origin top-left); groups offset the rectangles; drawing does nothing.
    /// </summary>
    public static class GUI
    {
        private static GUISkin s_defaultSkin;
        private static GUISkin s_skin;
        private static readonly List<Vector2> s_offsets = new List<Vector2>();
        private static Vector2 s_offset;
        private static string s_nextControlName;
        private static string s_focused = "";

        public static bool enabled { get; set; } = true;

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
            Engine.Drawn.Clear();
            // Only one event is built each frame, MouseUp if the left button was released and
            // Repaint otherwise, while Unity calls OnGUI for Layout, Repaint and each input event,
            // such as MouseDown or key presses.
            Event e = new Event();
            if (Input.GetMouseButtonUp(0))
            {
                e.type = EventType.MouseUp;
            }
            Event.current = e;
        }

        /// <summary>Before each script's OnGUI: the default skin, no groups, enabled.</summary>
        internal static void BeginCall()
        {
            s_skin = null;
            s_offsets.Clear();
            s_offset = Vector2.zero;
            s_nextControlName = null;
            enabled = true;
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
            // Any left-button release inside the rectangle counts as a click here, while Unity
            // counts it only if the press also began on that same control.
            if (!enabled || e == null || e.type != EventType.MouseUp || !Inside(position)) return false;
            e.Use();
            return true;
        }

        /// <summary>Records what a control shows, with the point to tap (screen pixels, origin bottom-left).</summary>
        private static void Control(Rect position, string kind, string text)
        {
            Rect r = new Rect(position.x + s_offset.x, position.y + s_offset.y, position.width, position.height);
            Engine.Drawn.Add(string.Format("{0} {1} (tap {2:0} {3:0})", kind, text, r.x + r.width / 2, Screen.height - r.y - r.height / 2));
            Control(position);
        }

        private static void Control(Rect position)
        {
            string n = s_nextControlName;
            s_nextControlName = null;
            if (n != null && Input.GetMouseButtonDown(0) && Inside(position)) s_focused = n;
        }

        // ---- drawing (nothing) ----

        public static void Label(Rect position, string text) { Control(position, "GUI label", text); }
        public static void Label(Rect position, string text, GUIStyle style) { Control(position, "GUI label", text); }

        /// <summary>
        /// Nothing is drawn here, while Unity draws the texture during repaint.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }

        // ---- controls ----

        public static bool Button(Rect position, string text) { Control(position, "GUI button", text); return Clicked(position); }
        public static bool Button(Rect position, Texture image) { Control(position, "GUI button", image == null ? "" : image.name); return Clicked(position); }
        public static bool Button(Rect position, string text, GUIStyle style) { Control(position, "GUI button", text); return Clicked(position); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { Control(position, "GUI button", image == null ? "" : image.name); return Clicked(position); }

        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { Control(position, value ? "GUI toggle [x]" : "GUI toggle [ ]", text); return Clicked(position) ? !value : value; }

        private static string Limit(string text, int maxLength)
        {
            if (text == null) return "";
            return maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        /// <summary>
        /// Keyboard input never changes the text here, while Unity edits it through the focused
        /// field.
        /// </summary>
        public static string TextField(Rect position, string text) { Control(position, "GUI text", text); return Limit(text, -1); }
        public static string TextArea(Rect position, string text, int maxLength) { Control(position, "GUI text", text); return Limit(text, maxLength); }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Control(position);
            // While the left button is held inside the rectangle, the value jumps to the mouse's
            // x, with no thumb size taken into account; Unity keeps tracking a drag that began on
            // the slider even once the mouse leaves it.
            if (!enabled || !Input.GetMouseButton(0) || !Inside(position) || position.width <= 0f) return value;
            float t = Mathf.Clamp01((MouseGUI.x - (position.x + s_offset.x)) / position.width);
            return leftValue + (rightValue - leftValue) * t;
        }

        // ---- groups ----

        public static void BeginGroup(Rect position) { Push(new Vector2(position.x, position.y)); }
        public static void EndGroup() { Pop(); }

        /// <summary>
        /// A group only shifts the coordinates of its controls here, while Unity also clips their
        /// drawing and input to the group's rectangle.
        /// </summary>
        private static void Push(Vector2 delta)
        {
            s_offsets.Add(s_offset);
            s_offset += delta;
        }

        private static void Pop()
        {
            // An EndGroup with no open group is ignored here, while Unity reports an error for it.
            if (s_offsets.Count == 0) return;
            s_offset = s_offsets[s_offsets.Count - 1];
            s_offsets.RemoveAt(s_offsets.Count - 1);
        }

        // ---- focus ----

        public static void SetNextControlName(string name) { s_nextControlName = name; }
        public static string GetNameOfFocusedControl() { return s_focused; }
    }
}
