// Stand-in for the engine's immediate-mode GUI (GUI, skins, styles, contents) and its screen-space GUIText/GUITexture elements: what they draw goes on the host's text screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleToFit }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>How a control looks; a fixed size, when set, is the size the layout gives it.</summary>
    public class GUIStyle
    {
        public string name = "";
        public float fixedWidth, fixedHeight;
        public TextAnchor alignment;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) (name, fixedWidth, fixedHeight, alignment) = (other.name, other.fixedWidth, other.fixedHeight, other.alignment); }
        /// <summary>A style named by a string is that style of the current skin.</summary>
        public static implicit operator GUIStyle(string name) => GUI.skin.GetStyle(name);
        public override string ToString() => name;
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public GUIContent(string text, Texture image = null) { this.text = text; this.image = image; }
    }

    public class GUISkin : Object
    {
        public GUIStyle box, button, toggle, label, textField, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb;
        public GUIStyle[] customStyles = new GUIStyle[0];
        readonly HashSet<string> missing = new HashSet<string>();

        public GUISkin()
        {
            GUIStyle S(string n) => new GUIStyle { name = n };
            (box, button, toggle, label, textField, window) = (S("box"), S("button"), S("toggle"), S("label"), S("textfield"), S("window"));
            (horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb) = (S("horizontalslider"), S("horizontalsliderthumb"), S("verticalslider"), S("verticalsliderthumb"));
        }

        /// <summary>The standard or custom style of that name (any case); a missing one is logged once and gives a blank style.</summary>
        public GUIStyle GetStyle(string styleName)
        {
            var all = new[] { box, button, toggle, label, textField, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb }.Concat(customStyles ?? new GUIStyle[0]);
            GUIStyle s = all.FirstOrDefault(x => x != null && string.Equals(x.name, styleName, StringComparison.OrdinalIgnoreCase));
            if (s == null && missing.Add(styleName)) Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return s ?? new GUIStyle();
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        static GUISkin current, standard;
        static GUI() { Host.GUIReset += () => current = standard = null; }

        /// <summary>The skin controls take their styles from; null (or a destroyed skin) means the default skin.</summary>
        public static GUISkin skin
        {
            get { if (!current) current = standard ? standard : standard = new GUISkin { name = "GameSkin" }; return current; }
            set => current = value;
        }

        /// <summary>Host hook, before each script's OnGUI: the default skin again and no open layout group.</summary>
        internal static void BeginOnGUI() { current = null; GUILayout.Clear(); }

        // ---- what every control does ----
        /// <summary>Text as one screen line: runs of white space (new lines too) become one space.</summary>
        internal static string Flat(string s) => s == null ? "" : string.Join(" ", s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        /// <summary>What the host names a control by: its text, else its texture's name (if it has one), else its style's name.</summary>
        internal static string Key(GUIContent c, GUIStyle style)
        {
            string t = Flat(c.text);
            return t != "" ? t : c.image && c.image.name != "" ? c.image.name : style?.name ?? "";
        }
        internal static void Show(string kind, GUIContent c) => Host.Draw(kind, Key(c, null));
        internal static bool Press(string kind, GUIContent c, GUIStyle style) { string k = Key(c, style); Host.Draw(kind, k); return Host.TakeClick(k); }
        internal static bool DoToggle(bool value, GUIContent c, GUIStyle style)
        {
            string k = Key(c, style);
            Host.Draw(value ? "Toggle [x]" : "Toggle [ ]", k);
            return Host.TakeClick(k) ? !value : value;
        }
        internal static float DoSlider(string kind, float value, float a, float b) => Mathf.Clamp(Host.Slider(kind, value), Mathf.Min(a, b), Mathf.Max(a, b));
        internal static string DoTextField(string text) { string t = Host.TakeTyped(text ?? ""); Host.Draw("TextField", Flat(t)); return t; }
        internal static GUIContent C(string text) => new GUIContent(text);
        internal static GUIContent C(Texture image) => new GUIContent("", image);

        // ---- controls at a given place ----
        public static void Label(Rect position, string text) => Show("Label", C(text));
        public static void Label(Rect position, Texture image) => Show("Label", C(image));
        public static void Label(Rect position, string text, GUIStyle style) => Show("Label", C(text));
        public static void Box(Rect position, string text) => Host.Draw("Box", Flat(text));
        public static void Box(Rect position, string text, GUIStyle style) => Host.Draw("Box", Flat(text));
        public static bool Button(Rect position, string text) => Press("Button", C(text), skin.button);
        public static bool Button(Rect position, Texture image) => Press("Button", C(image), skin.button);
        public static bool Button(Rect position, string text, GUIStyle style) => Press("Button", C(text), style);
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider = null, GUIStyle thumb = null) =>
            DoSlider("HorizontalSlider", value, leftValue, rightValue);
        public static string TextField(Rect position, string text) => DoTextField(text);

        /// <summary>Draws the texture (nothing when there is none).</summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0)
        {
            if (image) Host.Draw("Texture", image.name);
        }

        /// <summary>Draws the window's frame and calls its function, whose layout starts at the window's corner.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Host.Draw("Window", Flat(text));
            GUILayout.PushArea(clientRect.width);
            try { func(id); }
            finally { GUILayout.PopArea(); }
            return clientRect;
        }
        /// <summary>The host does not drag windows.</summary>
        public static void DragWindow(Rect position) { }
    }

    public sealed class GUILayoutOption
    {
        internal readonly char kind;
        internal readonly float value;
        internal GUILayoutOption(char kind, float value) { this.kind = kind; this.value = value; }
    }

    /// <summary>Automatic layout: controls go one after another in the open group (rows or columns), rects relative to the innermost area.</summary>
    public static class GUILayout
    {
        sealed class Group { public bool horizontal, area; public float x, y, right, along, across; public GUILayoutOption[] options; }
        static readonly List<Group> stack = new List<Group>();
        static int frame = -1;
        internal static Rect last;
        static GUILayout() { Host.GUIReset += Clear; }

        internal static void Clear() { stack.Clear(); last = default; frame = Time.frameCount; }

        static Group Top()
        {
            if (frame != Time.frameCount) Clear();
            if (stack.Count == 0) stack.Add(new Group { area = true, right = Screen.width });
            return stack[stack.Count - 1];
        }

        static float? Opt(GUILayoutOption[] options, char kind) => options?.LastOrDefault(o => o.kind == kind)?.value;

        /// <summary>Takes the next place in the open group.</summary>
        static Rect Place(float w, float h)
        {
            Group g = Top();
            last = g.horizontal ? new Rect(g.x + g.along, g.y, w, h) : new Rect(g.x, g.y + g.along, w, h);
            g.along += g.horizontal ? w : h;
            g.across = Mathf.Max(g.across, g.horizontal ? h : w);
            return last;
        }

        /// <summary>A control's size: its options, else its style's fixed size, else the open column's width or a size from its text.</summary>
        static void Control(GUIContent c, GUIStyle style, GUILayoutOption[] options)
        {
            Group g = Top();
            string text = c.text ?? "";
            float fitted = Mathf.Max(text.Split('\n').Max(l => l.Length) * 7f + 8f, c.image ? 32f : 20f);
            bool fill = !g.horizontal && Opt(options, 'x') != 0;
            float w = Opt(options, 'w') ?? (style?.fixedWidth > 0 ? style.fixedWidth : fill ? Mathf.Max(g.right - g.x, fitted) : fitted);
            float h = Opt(options, 'h') ?? (style?.fixedHeight > 0 ? style.fixedHeight : Mathf.Max(text.Count(ch => ch == '\n') * 16f + 20f, c.image ? 32f : 0f));
            Place(w, h);
        }

        static void Open(bool horizontal, GUILayoutOption[] options)
        {
            Group p = Top();
            var g = new Group { horizontal = horizontal, options = options };
            (g.x, g.y) = p.horizontal ? (p.x + p.along, p.y) : (p.x, p.y + p.along);
            g.right = Opt(options, 'w') is float w ? g.x + w : p.right;
            stack.Add(g);
        }

        /// <summary>Closes the open group (not an area) and gives it its place in the group around it.</summary>
        static void Close()
        {
            Group g = Top();
            if (g.area) return;
            stack.RemoveAt(stack.Count - 1);
            float w = g.horizontal ? g.along : g.across, h = g.horizontal ? g.across : g.along;
            Place(Opt(g.options, 'w') ?? w, Opt(g.options, 'h') ?? h);
        }

        internal static void PushArea(float width) { Top(); stack.Add(new Group { area = true, right = width }); }
        internal static void PopArea()
        {
            int i = stack.FindLastIndex(g => g.area);
            if (i > 0) stack.RemoveRange(i, stack.Count - i);
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption('w', width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption('h', height);
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption('x', expand ? 1 : 0);

        public static void Label(string text, params GUILayoutOption[] options) => Label(text, null, options);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { var c = GUI.C(text); Control(c, style, options); GUI.Show("Label", c); }

        public static bool Button(string text, params GUILayoutOption[] options) => Button(GUI.C(text), GUI.skin.button, options);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => Button(GUI.C(text), style, options);
        public static bool Button(Texture image, params GUILayoutOption[] options) => Button(GUI.C(image), GUI.skin.button, options);
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) => Button(GUI.C(image), style, options);
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { Control(content, style, options); return GUI.Press("Button", content, style); }
        /// <summary>True on the frame the host clicks it (the host holds no button down).</summary>
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { var c = GUI.C(text); Control(c, style, options); return GUI.Press("RepeatButton", c, style); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => Toggle(value, GUI.C(text), options);
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { Control(content, GUI.skin.toggle, options); return GUI.DoToggle(value, content, GUI.skin.toggle); }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            Control(GUI.C(""), GUI.skin.horizontalSlider, options);
            return GUI.DoSlider("HorizontalSlider", value, leftValue, rightValue);
        }
        public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options)
        {
            Control(GUI.C(""), GUI.skin.verticalSlider, options.Prepend(Height(100)).ToArray());
            return GUI.DoSlider("VerticalSlider", value, topValue, bottomValue);
        }
        public static string TextField(string text, params GUILayoutOption[] options) { Control(GUI.C(text), GUI.skin.textField, options); return GUI.DoTextField(text); }

        public static void Space(float pixels) { Group g = Top(); g.along += pixels; }

        public static void BeginArea(Rect screenRect) => PushArea(screenRect.width);
        public static void BeginArea(Rect screenRect, GUIStyle style) => PushArea(screenRect.width);
        /// <summary>An area with a text draws it as a box.</summary>
        public static void BeginArea(Rect screenRect, string text, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(text)) Host.Draw("Box", GUI.Flat(text));
            PushArea(screenRect.width);
        }
        public static void EndArea() => PopArea();

        public static void BeginHorizontal(params GUILayoutOption[] options) => Open(true, options);
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) => Open(true, options);
        public static void EndHorizontal() => Close();
        public static void BeginVertical(params GUILayoutOption[] options) => Open(false, options);
        public static void EndVertical() => Close();
        /// <summary>A column; the host does not scroll, so the position stays as given.</summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { Open(false, options); return scrollPosition; }
        public static void EndScrollView() => Close();
    }

    public static class GUILayoutUtility
    {
        /// <summary>The rect of the last layout control or group, relative to its area.</summary>
        public static Rect GetLastRect() => GUILayout.last;
    }

    /// <summary>A screen-space element; the host draws the enabled ones on active objects after the OnGUI pass.</summary>
    public class GUIElement : Behaviour
    {
        public static void DrawAll() { foreach (var e in Visible()) e.Draw(); }
        /// <summary>The enabled elements on active objects that have something to show.</summary>
        static IEnumerable<GUIElement> Visible() => Object.FindObjectsOfType(typeof(GUIElement)).Cast<GUIElement>().Where(e => e && e.enabled && e.Shown);
        internal virtual void Draw() { }
        internal virtual bool Shown => false;
        /// <summary>Its position is in viewport units; the size is the element's own.</summary>
        public virtual Rect GetScreenRect() => new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, 0, 0);
        public bool HitTest(Vector3 screenPosition) => GetScreenRect().Contains(screenPosition);
        /// <summary>The shown element under that point nearest the viewer (highest z), or null.</summary>
        internal static GUIElement At(Vector3 screenPosition) =>
            Visible().Where(e => e.HitTest(screenPosition)).OrderByDescending(e => e.transform.position.z).FirstOrDefault();
    }

    public class GUIText : GUIElement
    {
        public string text = "";
        internal override void Draw() => Host.Draw("GUIText", GUI.Flat(text));
        internal override bool Shown => !string.IsNullOrEmpty(text);
        /// <summary>Anchored at its upper left; 8 by 16 pixels a character.</summary>
        public override Rect GetScreenRect()
        {
            Rect at = base.GetScreenRect();
            string[] lines = (text ?? "").Split('\n');
            return new Rect(at.x, at.y - 16 * lines.Length, 8 * lines.Max(l => l.Length), 16 * lines.Length);
        }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
        internal override void Draw() => Host.Draw("GUITexture", texture.name);
        /// <summary>When it has a texture and is not fully transparent.</summary>
        internal override bool Shown => texture && color.a > 0;
        public override Rect GetScreenRect() { Rect at = base.GetScreenRect(); return new Rect(at.x + pixelInset.x, at.y + pixelInset.y, pixelInset.width, pixelInset.height); }
    }
}
