// Stand-in for UnityEngine's Input, KeyCode, Touch and TouchPhase (engine not available here): the host queues keys and
// touches (see Host.PressKey / Tap / Slide / Hold); each frame start turns them into this frame's state. A touch is mirrored
// as mouse button 0 and mousePosition.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each frame's key and button state is rebuilt by BeginFrame from what the host queued, and at
    /// most one touch exists at a time, always finger 0, so gestures with several fingers cannot be
    /// produced. KeyCode holds only part of Unity's list: F13 to F15, the joystick buttons and
    /// others are missing, so their names fail in KeyFromName.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Carries only these seven properties; Unity's Touch also has pressure, radius, type and the
    /// stylus angles, which do not exist here.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> s_FramesLeft = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> s_Queued = new Dictionary<KeyCode, int>();
        private static Touch[] s_Touches = new Touch[0];
        private static Touch? s_NextTouch;
        private static Vector2 s_LastTouchPos;
        private static Vector3 s_MousePosition;
        private static bool s_TouchHeld;

        /// <summary>
        /// Stored but has no effect: this stub never reports more than one touch, whatever the flag
        /// says.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Always true in this stub, unlike Unity, where it reflects whether the device supports
        /// touch.
        /// </summary>
        public static bool touchSupported { get { return true; } }

        /// <summary>
        /// No real mouse is read, so this moves only when a queued touch arrives and then stays
        /// put; in Unity it follows the pointer.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return s_Touches[index];
        }

        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        // Unity's key names: "a", "1", "space", "escape", "up", "left shift", "[+]", "mouse 0"...
        internal static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return (KeyCode)n[0];
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']')
            {
                char k = n[1];
                if (k >= '0' && k <= '9')
                {
                    return KeyCode.Keypad0 + (k - '0');
                }
                switch (k)
                {
                    case '+': return KeyCode.KeypadPlus;
                    case '-': return KeyCode.KeypadMinus;
                    case '*': return KeyCode.KeypadMultiply;
                    case '/': return KeyCode.KeypadDivide;
                    case '.': return KeyCode.KeypadPeriod;
                }
            }
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
            }
            KeyCode parsed;
            if (Enum.TryParse(n.Replace(" ", ""), true, out parsed))
            {
                return parsed;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void QueuePress(KeyCode key, int frames)
        {
            s_Queued[key] = Math.Max(1, frames);
        }

        internal static void SetNextTouch(TouchPhase phase, Vector2 position)
        {
            Touch t = new Touch();
            t.fingerId = 0;
            t.position = position;
            t.rawPosition = position;
            t.deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - s_LastTouchPos;
            // deltaTime is always one fixed step and tapCount is always 1, where Unity measures
            // the time since the touch last changed and counts quick repeated taps.
            t.deltaTime = Host.FixedStep;
            t.tapCount = 1;
            t.phase = phase;
            s_NextTouch = t;
        }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode k in new List<KeyCode>(s_FramesLeft.Keys))
            {
                int left = s_FramesLeft[k] - 1;
                if (left <= 0)
                {
                    s_FramesLeft.Remove(k);
                    s_Held.Remove(k);
                    s_Up.Add(k);
                }
                else
                {
                    s_FramesLeft[k] = left;
                }
            }
            foreach (KeyValuePair<KeyCode, int> q in s_Queued)
            {
                if (!s_Held.Contains(q.Key))
                {
                    s_Down.Add(q.Key);
                }
                s_Held.Add(q.Key);
                s_Up.Remove(q.Key);
                s_FramesLeft[q.Key] = q.Value;
            }
            s_Queued.Clear();
            if (s_NextTouch.HasValue)
            {
                Touch t = s_NextTouch.Value;
                s_NextTouch = null;
                s_Touches = new[] { t };
                s_LastTouchPos = t.position;
                s_MousePosition = new Vector3(t.position.x, t.position.y, 0f);
                if (t.phase == TouchPhase.Began)
                {
                    s_Down.Add(KeyCode.Mouse0);
                    s_Held.Add(KeyCode.Mouse0);
                    s_TouchHeld = true;
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    s_Up.Add(KeyCode.Mouse0);
                    s_Held.Remove(KeyCode.Mouse0);
                    s_TouchHeld = false;
                }
            }
            else
            {
                s_Touches = new Touch[0];
                if (s_TouchHeld)
                {
                    s_TouchHeld = false;
                    s_Held.Remove(KeyCode.Mouse0);
                    s_Up.Add(KeyCode.Mouse0);
                }
            }
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_FramesLeft.Clear();
            s_Queued.Clear();
            s_Touches = new Touch[0];
            s_NextTouch = null;
            s_LastTouchPos = Vector2.zero;
            s_MousePosition = Vector3.zero;
            s_TouchHeld = false;
            multiTouchEnabled = true;
        }
    }
}
