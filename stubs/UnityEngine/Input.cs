// Stand-in for the Unity engine, which can't be had here: keys, mouse, axes, the screen and web downloads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
        Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition = new Vector3(640, 400, 0);

        /// <summary>Host API: the player holds a key (mouse buttons are Mouse0..).</summary>
        public static void Press(KeyCode k) { if (held.Add(k)) down.Add(k); }
        public static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
        /// <summary>
        /// An axis never set reads 0, and a set value comes back at once with no smoothing toward
        /// it; Unity throws for an axis that isn't set up.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        // No controller is plugged in here.
        public static string[] GetJoystickNames() { return new string[0]; }

        internal static void EndFrame() { down.Clear(); up.Clear(); }
        // The mouse starts at the screen's centre.
        internal static void Reset() { held.Clear(); EndFrame(); axes.Clear(); mousePosition = new Vector3(640, 400, 0); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width = 1280, height = 800;
        public static bool showCursor = true, lockCursor, fullScreen;
        public static Resolution[] resolutions
        {
            get
            {
                // A fixed list of three modes, not those of a real display.
                return new[] { new Resolution { width = 640, height = 400, refreshRate = 60 },
                    new Resolution { width = 1280, height = 800, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1200, refreshRate = 60 } };
            }
        }
        /// <summary>
        /// Reports the window's size even when not full screen, where Unity gives the desktop's
        /// resolution in a window.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int refreshRate) { SetResolution(w, h, full); }
        internal static void Reset() { width = 1280; height = 800; showCursor = true; lockCursor = fullScreen = false; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    /// <summary>A GET on a background task; text is the body, or empty when it fails.</summary>
    public class WWW
    {
        readonly Task<string> request;
        public WWW(string url)
        {
            request = Task.Run(async () =>
            {
                try
                {
                    using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                        return await http.GetStringAsync(url);
                }
                catch (Exception) { return ""; }
            });
        }
        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return isDone ? request.Result : ""; } }
    }
}
