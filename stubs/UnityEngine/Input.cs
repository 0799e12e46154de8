// A stand-in for the game engine: input state that the host feeds for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<string> s_Buttons = new HashSet<string>();
        static readonly HashSet<string> s_Keys = new HashSet<string>();
        static bool s_MouseDown;
        static Touch[] s_Touches = new Touch[0];

        public static bool touchSupported { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();

        /// <summary>
        /// Any button or key name that has not been pressed gives false here, whereas Unity throws
        /// an ArgumentException for a button or key name it does not know.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => s_Buttons.Contains(buttonName);
        public static bool GetKeyDown(string name) => s_Keys.Contains(name.ToLowerInvariant());
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key.ToString().ToLowerInvariant());
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;

        // The host's side: each "down" lasts the next frame only.
        public static void PressButton(string buttonName) => s_Buttons.Add(buttonName);
        public static void PressKey(string name) => s_Keys.Add(name.ToLowerInvariant());
        public static void PressKey(KeyCode key) => PressKey(key.ToString());
        public static void ClickMouse(Vector3 position) { mousePosition = position; s_MouseDown = true; }
        public static void SetTouches(params Touch[] touches) => s_Touches = touches;

        internal static void EndFrame()
        {
            s_Buttons.Clear(); s_Keys.Clear(); s_MouseDown = false; s_Touches = new Touch[0];
        }
    }
}
