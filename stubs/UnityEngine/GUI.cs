// Stand-in for the Unity engine, which can't be had here: the immediate-mode GUI, listed as text and answered by the player.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUILayoutOption { }

    public static class GUI
    {
        public static bool enabled = true;
        /// <summary>Host API: the controls of the last pass, "#N Kind text-or-value".</summary>
        public static List<string> shown = new List<string>();
        static List<string> drawing = new List<string>();
        static Dictionary<int, object> answers = new Dictionary<int, object>(), next = new Dictionary<int, object>();

        /// <summary>Host API: control #n of the next pass returns value (Button: true).</summary>
        public static void Answer(int n, object value) { next[n] = value; }

        internal static void BeginPass()
        {
            answers = next;
            next = new Dictionary<int, object>();
            drawing = new List<string>();
            enabled = true;
        }
        internal static void EndPass() { shown = drawing; }
        internal static void Reset() { shown = new List<string>(); drawing = new List<string>(); answers.Clear(); next.Clear(); enabled = true; }

        /// <summary>
        /// Position rectangles and layout options are ignored, and a control's value changes only
        /// through Answer for its number, never through mouse or keys as in Unity.
        /// </summary>
        internal static T Control<T>(string kind, string text, T value)
        {
            int n = drawing.Count + 1;
            drawing.Add("#" + n + " " + kind + " " + text + (enabled ? "" : " (off)"));
            object a;
            if (enabled && answers.TryGetValue(n, out a)) return (T)System.Convert.ChangeType(a, typeof(T));
            return value;
        }

        public static void Label(Rect position, string text) { Control("Label", text, false); }
        public static void Box(Rect position, string text) { Control("Box", text, false); }
        public static bool Button(Rect position, string text) { return Control("Button", text, false); }
        public static string TextField(Rect position, string text) { return Control("TextField", text, text); }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginVertical(string style) { }
        public static void EndVertical() { }
        /// <summary>
        /// Hands back the position it was given, where Unity's returns it as the player has
        /// scrolled.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void EndScrollView() { }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Control("Label", text, false); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Control("Button", text, false); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Control("Toggle", value.ToString(), value); }
        public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return Mathf.Clamp(GUI.Control("Scrollbar", value.ToString("0.##"), value), leftValue, rightValue - size);
        }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return Mathf.Clamp(GUI.Control("Slider", value.ToString("0.##"), value), leftValue, rightValue);
        }
    }
}
