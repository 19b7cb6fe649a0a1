// Stand-in for UnityEngine.GUI, GUIStyle, GUIStyleState, FontStyle and TextAnchor: immediate-mode GUI that draws nothing but keeps the frame's texts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUI
    {
        /// <summary>The texts of this frame's labels and buttons, in call order; the host prints them.</summary>
        public static readonly List<string> FrameTexts = new List<string>();

        /// <summary>Called by the frame loop before OnGUI.</summary>
        internal static void BeginFrame() { FrameTexts.Clear(); }

        public static void Label(Rect position, string text) { FrameTexts.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style) { FrameTexts.Add(text); }

        /// <summary>Never pressed: returns false.</summary>
        public static bool Button(Rect position, string text)
        {
            FrameTexts.Add(text);
            return false;
        }
    }
}
