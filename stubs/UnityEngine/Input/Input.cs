// Stand-in for UnityEngine.Input: keys, buttons, axes, touches, mouse and tilt as the host or a test sets them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is read from a device: the host or a test sets the state with the Set* methods and
    /// the settable properties. A key or button set down (or up) reads as pressed (or released)
    /// this frame until the frame ends (<see cref="EndFrame"/>, called at the end of EngineHost.Frame).
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly HashSet<string> heldButtons = new HashSet<string>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly HashSet<string> buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];
        static string[] joystickNames = new string[0];
        static Dictionary<string, KeyCode> keysByName;

        // ---- keys ----

        public static bool GetKey(KeyCode key) { return AnyMatch(heldKeys, key); }
        public static bool GetKeyDown(KeyCode key) { return AnyMatch(keysDown, key); }
        public static bool GetKeyUp(KeyCode key) { return AnyMatch(keysUp, key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        public static bool anyKey { get { return heldKeys.Count > 0 || heldButtons.Count > 0; } }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonsDown.Count > 0; } }

        /// <summary>Host: presses (true) or releases (false) a key; a change is seen by GetKeyDown/Up until the frame ends.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (key == KeyCode.None) return;
            Set(heldKeys, keysDown, keysUp, key, held);
        }

        public static void SetKey(string name, bool held) { SetKey(KeyFromName(name), held); }

        // ---- mouse (the buttons are the keys Mouse0..Mouse6) ----

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) { return GetKey(MouseKey(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(MouseKey(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(MouseKey(button)); }
        public static void SetMouseButton(int button, bool held) { SetKey(MouseKey(button), held); }

        // ---- virtual buttons and axes ----

        public static bool GetButton(string name) { return heldButtons.Contains(name); }
        public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
        public static bool GetButtonUp(string name) { return buttonsUp.Contains(name); }
        public static void SetButton(string name, bool held) { Set(heldButtons, buttonsDown, buttonsUp, name, held); }

        /// <summary>The value the host set for the axis; an axis never set reads 0.</summary>
        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        // ---- touches, tilt, pads ----

        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        /// <summary>
        /// Host: the fingers on the screen from now on. At the end of each frame a Began or Moved
        /// finger becomes Stationary (no delta) and an Ended or Canceled one is lifted, so a finger
        /// set once stays down until the host sets it Ended.
        /// </summary>
        public static void SetTouches(params Touch[] fingers) { touchList = fingers == null ? new Touch[0] : (Touch[])fingers.Clone(); }

        public static Vector3 acceleration { get; set; }

        public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }
        public static void SetJoystickNames(params string[] names) { joystickNames = names == null ? new string[0] : (string[])names.Clone(); }

        // ---- frame and reset ----

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            List<Touch> still = new List<Touch>();
            foreach (Touch t in touchList)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch next = t;
                next.phase = TouchPhase.Stationary;
                next.deltaPosition = Vector2.zero;
                still.Add(next);
            }
            touchList = still.ToArray();
        }

        internal static void Reset()
        {
            heldKeys.Clear();
            heldButtons.Clear();
            axes.Clear();
            EndFrame();
            touchList = new Touch[0];
            joystickNames = new string[0];
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }

        // ---- helpers ----

        static void Set<T>(HashSet<T> held, HashSet<T> down, HashSet<T> up, T id, bool value)
        {
            if (value)
            {
                if (held.Add(id)) down.Add(id);
            }
            else if (held.Remove(id))
            {
                up.Add(id);
            }
        }

        /// <summary>Like the engine, "joystick button N" answers for button N of any pad.</summary>
        static bool AnyMatch(HashSet<KeyCode> set, KeyCode key)
        {
            if (set.Contains(key)) return true;
            int id = (int)key;
            if (id < (int)KeyCode.JoystickButton0 || id > (int)KeyCode.JoystickButton19) return false;
            for (int pad = 1; pad <= 8; pad++)
            {
                if (set.Contains((KeyCode)(id + 20 * pad))) return true;
            }
            return false;
        }

        static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index " + button);
            return KeyCode.Mouse0 + button;
        }

        static KeyCode KeyFromName(string name)
        {
            if (keysByName == null)
            {
                Dictionary<string, KeyCode> table = new Dictionary<string, KeyCode>();
                foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Distinct())
                {
                    if (key != KeyCode.None) table[KeyName(key)] = key;
                }
                keysByName = table;
            }
            KeyCode found;
            if (name == null || !keysByName.TryGetValue(name, out found)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            return found;
        }

        /// <summary>The engine's name of a key, as GetKey(string) takes it: "a", "up", "left shift", "joystick 1 button 0".</summary>
        static string KeyName(KeyCode key)
        {
            int id = (int)key;
            if (id >= 33 && id <= 126) return ((char)id).ToString();
            if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) return "[" + (id - (int)KeyCode.Keypad0) + "]";
            if (key >= KeyCode.F1 && key <= KeyCode.F15) return "f" + (id - (int)KeyCode.F1 + 1);
            switch (key)
            {
                case KeyCode.KeypadPeriod: return "[.]";
                case KeyCode.KeypadDivide: return "[/]";
                case KeyCode.KeypadMultiply: return "[*]";
                case KeyCode.KeypadMinus: return "[-]";
                case KeyCode.KeypadPlus: return "[+]";
                case KeyCode.KeypadEnter: return "enter";
                case KeyCode.KeypadEquals: return "equals";
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                case KeyCode.RightControl: return "right ctrl";
                case KeyCode.LeftControl: return "left ctrl";
                case KeyCode.RightCommand: return "right cmd";
                case KeyCode.LeftCommand: return "left cmd";
                case KeyCode.LeftWindows: return "left super";
                case KeyCode.RightWindows: return "right super";
            }
            // Otherwise the id's name split into lower-case words: "PageUp" -> "page up", "Joystick1Button0" -> "joystick 1 button 0".
            string raw = key.ToString();
            StringBuilder name = new StringBuilder();
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (i > 0 && (char.IsUpper(c) || (char.IsDigit(c) && !char.IsDigit(raw[i - 1])) || (!char.IsDigit(c) && char.IsDigit(raw[i - 1])))) name.Append(' ');
                name.Append(char.ToLowerInvariant(c));
            }
            return name.ToString();
        }
    }
}
