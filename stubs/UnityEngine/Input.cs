// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (UnityEngine): input state fed by UnityHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Space = 32, Escape = 27,
        A = 97, D = 100, F = 102, G = 103, J = 106, K = 107, L = 108, S = 115, U = 117, W = 119, X = 120, Z = 122,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static bool s_Mouse, s_MouseDown, s_MouseUp;
        static Vector3 s_MousePosition;
        static Touch[] s_Touches = new Touch[0];
        static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        /// <summary>
        /// Only GetKeyDown accepts a key name here; Unity also has GetKey and GetKeyUp overloads
        /// that take a name string.
        /// </summary>
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

        // Unity's key names: "a".."z", "0".."9", "[0]".."[9]" (keypad), "space", "escape", "up", "down", "left", "right".
        static KeyCode KeyFromName(string name)
        {
            string n = name.ToLowerInvariant();
            if (n.Length == 1 && (char.IsLetter(n[0]) || char.IsDigit(n[0]))) return (KeyCode)n[0];
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return (KeyCode)(256 + n[1] - '0');
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // The characters typed this frame: letter, digit, space and return keys that went down.
        public static string inputString
        {
            get
            {
                string s = "";
                // Unlike Unity, which gives typed characters in order, including capitals,
                // punctuation, '\b' for backspace and '\n' for return, only lowercase letters,
                // digits, space and return count here, return comes out as '\r', and keys pressed
                // together come in HashSet order.
                foreach (KeyCode k in s_Down)
                    if ((k >= (KeyCode)'a' && k <= (KeyCode)'z') || (k >= (KeyCode)'0' && k <= (KeyCode)'9') || k == KeyCode.Space || k == KeyCode.Return) s += (char)k;
                return s;
            }
        }
        /// <summary>
        /// Only the left button (0) is tracked, so buttons 1 and 2 always read as not pressed,
        /// unlike Unity, which reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Vector3 acceleration { get { return s_Acceleration; } }
        public static bool compensateSensors { get; set; } = true;

        // ---- fed by UnityHost ----
        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && s_Held.Add(key)) s_Down.Add(key);
            if (!down && s_Held.Remove(key)) s_Up.Add(key);
        }
        internal static void SetMouse(Vector3 position, bool down)
        {
            s_MousePosition = position;
            if (down && !s_Mouse) s_MouseDown = true;
            if (!down && s_Mouse) s_MouseUp = true;
            s_Mouse = down;
        }
        internal static void SetTouches(Touch[] touches) { s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
        internal static void SetAcceleration(Vector3 acceleration) { s_Acceleration = acceleration; }

        // End of frame: down/up flags clear; a touch that began or moved becomes stationary, an ended one goes.
        internal static void EndFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            s_MouseDown = s_MouseUp = false;
            List<Touch> next = new List<Touch>();
            foreach (Touch t in s_Touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch s = t;
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = Vector2.zero;
                next.Add(s);
            }
            s_Touches = next.ToArray();
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear();
            s_Mouse = s_MouseDown = s_MouseUp = false;
            s_MousePosition = Vector3.zero;
            s_Touches = new Touch[0];
            s_Acceleration = new Vector3(0f, 0f, -1f);
            compensateSensors = true;
        }
    }
}
