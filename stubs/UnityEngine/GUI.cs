// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI, GUILayout, GUIStyle; nothing is drawn. A GUI button is pressed
// when the host's click (mouse released this frame) falls in its rect (GUI coordinates: y from the top); a GUILayout
// button, which has no rect here, when the host names its text (UnityHost.ClickGUI); a text field takes the typed text.
using System;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public class GUIStyle { }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool Button(Rect position, string text)
        {
            Vector3 m = Input.mousePosition;
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static string TextField(Rect position, string text) { return text + Input.inputString.Replace("\r", ""); }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public static class GUILayout
    {
        internal static string s_Clicked;   // the button text the host clicked this frame
        public static bool Button(string text, params GUILayoutOption[] options) { return text == s_Clicked; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
