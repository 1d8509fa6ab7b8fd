// Stand-in for UnityEngine's immediate-mode GUI: controls answer pointer events and each Repaint is recorded in Engine.drawn.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, ScrollWheel, Repaint, Used }

    public enum ScaleMode { StretchToFill, ScaleAndCrop }

    public class Event
    {
        public static Event current;
        public EventType type;
        internal readonly Vector2 screenMouse;

        internal Event(EventType type, Vector2 screenMouse) { this.type = type; this.screenMouse = screenMouse; }

        // GUI space (y down), relative to the current window or scroll view.
        public Vector2 mousePosition => screenMouse - GUI.offset;
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public float fixedWidth;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; fixedWidth = other.fixedWidth; }

        // Estimate: glyphs 0.5 * font size wide, lines 1.2 * font size high, text wrapped at the width; font size 0 means 13.
        public float CalcHeight(GUIContent content, float width)
        {
            float size = fontSize > 0 ? fontSize : 13;
            int perLine = Math.Max(1, (int)(width / (0.5f * size)));
            int lines = 0;
            foreach (string line in (content.text ?? "").Split('\n'))
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            return lines * 1.2f * size;
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle window = new GUIStyle { name = "window" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalSliderThumb" };
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color = Color.white;
        public static bool enabled = true;
        static GUISkin currentSkin, defaultSkin = new GUISkin { name = "default" };
        public static GUISkin skin { get => currentSkin ?? defaultSkin; set => currentSkin = value; }

        // Placement of the current window / scroll view, the pressed control and the modal state.
        internal static Vector2 offset;
        static Rect? clip;
        static bool inWindow;
        static readonly Stack<(Vector2, Rect?, bool)> frames = new Stack<(Vector2, Rect?, bool)>();
        internal static Rect? hot;
        internal static bool modalOpen, modalDrawn;

        internal static void BeginCall()
        {
            color = Color.white;
            enabled = true;
            currentSkin = null;
            offset = Vector2.zero;
            clip = null;
            inWindow = false;
            frames.Clear();
        }

        internal static void ResetAll()
        {
            BeginCall();
            defaultSkin = new GUISkin { name = "default" };
            hot = null;
            modalOpen = modalDrawn = false;
            Event.current = null;
        }

        public static void Label(Rect position, string text) => Draw("label", position, text, null, skin.label);
        public static void Label(Rect position, string text, GUIStyle style) => Draw("label", position, text, null, style);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Draw("label", position, content.text, content.image, style);
        public static void Box(Rect position, string text) => Draw("box", position, text, null, skin.box);
        public static void Box(Rect position, string text, GUIStyle style) => Draw("box", position, text, null, style);
        public static void DrawTexture(Rect position, Texture image) => Draw("texture", position, null, image, null);
        /// <summary>
        /// scaleMode is ignored and the image is recorded at the given rect; Unity uses it to fit
        /// the image's aspect into the rect.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Draw("texture", position, null, image, null);

        public static bool Button(Rect position, string text) => Button(position, text, null, skin.button);
        public static bool Button(Rect position, Texture image) => Button(position, null, image, skin.button);
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, text, null, style);

        static bool Button(Rect position, string text, Texture image, GUIStyle style)
        {
            Draw("button", position, text, image, style);
            return Clicked(Screen(position));
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            Draw("toggle", position, (value ? "[x]" : "[ ]") + (string.IsNullOrEmpty(text) ? "" : " " + text), null, null);
            return Clicked(Screen(position)) ? !value : value;
        }

        // Follows the pointer while it is pressed on the slider: left edge = leftValue, right edge = rightValue.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Draw("slider", position, value.ToString("0.00", CultureInfo.InvariantCulture), null, null);
            Rect r = Screen(position);
            Event e = Event.current;
            if (e.type == EventType.MouseDown && Hits(r)) hot = r;
            else if (!(hot.Equals(r) && (e.type == EventType.MouseDrag || e.type == EventType.MouseUp))) return value;
            e.type = EventType.Used;
            float t = Mathf.Clamp01(r.width > 0 ? (e.screenMouse.x - r.x) / r.width : 0f);
            return leftValue + (rightValue - leftValue) * t;
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) =>
            ModalWindow(id, clientRect, func, text, skin.window);

        // Windows are placed in screen space; controls inside func use window-local coordinates.
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            frames.Push((offset, clip, inWindow));
            offset = Vector2.zero;
            clip = null;
            Draw("window", clientRect, text, null, style);
            if (Event.current.type == EventType.Repaint) modalDrawn = true;
            offset = new Vector2(clientRect.x, clientRect.y);
            clip = clientRect;
            inWindow = true;
            try { func(id); }
            finally { (offset, clip, inWindow) = frames.Pop(); }
            return clientRect;
        }

        // The position is clamped to 0..(view size - visible size); controls inside use view coordinates.
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            // Both alwaysShow flags are ignored, no scrollbars are drawn and ScrollWheel events
            // don't move the view, so the position changes only when the caller passes a new one;
            // Unity's scroll view draws bars and scrolls with the wheel.
            scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width));
            scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
            Rect visible = Screen(position);
            frames.Push((offset, clip, inWindow));
            clip = Intersect(visible, clip);
            offset = new Vector2(visible.x - scrollPosition.x, visible.y - scrollPosition.y);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            if (frames.Count > 0) (offset, clip, inWindow) = frames.Pop();
        }

        static Rect Screen(Rect r) => new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);

        static Rect Intersect(Rect a, Rect? b)
        {
            if (b == null) return a;
            Rect c = b.Value;
            float x = Math.Max(a.x, c.x), y = Math.Max(a.y, c.y);
            return new Rect(x, y, Math.Max(0, Math.Min(a.xMax, c.xMax) - x), Math.Max(0, Math.Min(a.yMax, c.yMax) - y));
        }

        // Whether the pointer of the current event may act on a control at screen rect r.
        static bool Hits(Rect r)
        {
            Vector2 p = Event.current.screenMouse;
            return enabled && (!modalOpen || inWindow) && r.Contains(p) && (clip == null || clip.Value.Contains(p));
        }

        // A press inside the control, then a release inside it (in the same or a later frame).
        static bool Clicked(Rect r)
        {
            Event e = Event.current;
            // The pressed control is remembered by its screen rect, not by a control ID as in
            // Unity, so a control that moves between press and release loses the click, and of
            // controls sharing one rect only the first reached takes it.
            if (e.type == EventType.MouseDown && Hits(r)) { hot = r; e.type = EventType.Used; }
            else if (e.type == EventType.MouseUp && hot.Equals(r))
            {
                hot = null;
                e.type = EventType.Used;
                return Hits(r);
            }
            return false;
        }

        static void Draw(string kind, Rect position, string text, Texture image, GUIStyle style)
        {
            if (Event.current.type != EventType.Repaint) return;
            Rect r = Screen(position), seen = Intersect(r, clip);
            if (clip != null && (seen.width <= 0 || seen.height <= 0)) return;
            Engine.drawn.Add(new GUIRecord
            {
                kind = kind, rect = r, text = text, style = style?.name, texture = image?.name,
                enabled = enabled, color = color
            });
        }
    }
}
