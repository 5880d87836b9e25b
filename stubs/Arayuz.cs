// Stand-in for Unity (UnityEngine): the immediate-mode GUI, the screen and the cursor. GUI.Label
// records what was written where, frame by frame: that list is the screen the host prints.
// Also the stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.UIElements).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string s) { text = s; }
    }

    public class GUIStyleState { public Color textColor = Color.black; }

    public class GUIStyle
    {
        public Font font;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public int fontSize;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(GUIStyle o)
        {
            font = o.font; fontStyle = o.fontStyle; alignment = o.alignment; fontSize = o.fontSize; wordWrap = o.wordWrap;
            normal = new GUIStyleState { textColor = o.normal.textColor };
        }
        /// <summary>Half the font size per character, 1.2 font sizes high (13 px when no size is set).</summary>
        public Vector2 CalcSize(GUIContent c)
        {
            float b = fontSize > 0 ? fontSize : 13;
            return new Vector2((c.text ?? "").Length * b * 0.5f, b * 1.2f);
        }
    }

    public static class GUI
    {
        static readonly List<(Rect alan, string yazi)> etiketler = new List<(Rect, string)>();
        public static Color color { get; set; } = Color.white;
        /// <summary>The labels drawn in the last OnGUI pass, in the order they were drawn.</summary>
        public static IReadOnlyList<(Rect alan, string yazi)> Etiketler => etiketler;
        internal static void Temizle() => etiketler.Clear();

        public static void Label(Rect r, string s, GUIStyle stil) => etiketler.Add((r, s));
        public static void Label(Rect r, GUIContent c, GUIStyle stil) => etiketler.Add((r, c.text));
        public static void DrawTexture(Rect r, Texture t) { }
        public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool alfa, float oran, Color renk, float kenar, float yaricap) { }
    }
}

namespace UnityEngine.UI
{
    public enum HorizontalWrapMode { Wrap, Overflow }

    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour { public Color color = Color.white; }

    [RequireComponent(typeof(RectTransform))]
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.black;
        public TextAnchor alignment;
        public Font font;
        public FontStyle fontStyle;
        public bool supportRichText = true;
        public HorizontalWrapMode horizontalOverflow;
    }
}

namespace UnityEngine.UIElements
{
    public class StyleSheet : ScriptableObject { }
}
