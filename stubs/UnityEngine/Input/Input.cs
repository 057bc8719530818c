// Stand-in for UnityEngine.Input (Unity engine, legacy input manager): answers from what the host or a test feeds for the current frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Fed state (what is held now) and the state seen at the previous frame start.
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PrevKeys = new HashSet<KeyCode>();
        static readonly HashSet<string> s_Buttons = new HashSet<string>(), s_PrevButtons = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_DefinedAxes = new HashSet<string>();
        static readonly HashSet<string> s_DefinedButtons = new HashSet<string>();
        // Snapshots: what was fed at the start of this frame (s_Snap) and of the previous one (s_Before).
        // Down/Up compare the live feed with s_Before, so a press fed between frames is "down" in the next frame.
        static readonly HashSet<KeyCode> s_Snap = new HashSet<KeyCode>(), s_Before = new HashSet<KeyCode>();
        static readonly HashSet<string> s_ButtonsSnap = new HashSet<string>(), s_ButtonsBefore = new HashSet<string>();
        static string[] s_Joysticks = new string[0];

        static readonly string[] s_DefaultAxes = { "Horizontal", "Vertical", "Fire1", "Fire2", "Fire3", "Jump", "Mouse X", "Mouse Y", "Mouse ScrollWheel", "Submit", "Cancel" };

        static Input() { Reset(); }

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static bool mousePresent => true;
        public static int touchCount => 0;
        public static string inputString { get; private set; } = "";

        // ---- feed API (host/tests) ----
        public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetAxis(string name, float value) { s_DefinedAxes.Add(name); s_Axes[name] = value; }
        public static void DefineAxis(string name) => s_DefinedAxes.Add(name);
        public static void SetButton(string name, bool down) { s_DefinedButtons.Add(name); if (down) s_Buttons.Add(name); else s_Buttons.Remove(name); }
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void SetMouseScrollDelta(Vector2 delta) { mouseScrollDelta = delta; SetAxis("Mouse ScrollWheel", delta.y); }
        public static void SetJoystickNames(string[] names) => s_Joysticks = names == null ? new string[0] : (string[])names.Clone();
        public static void SetInputString(string s) => inputString = s ?? "";

        // Called by the engine loop at the start of every frame.
        public static void NextFrame()
        {
            s_Before.Clear(); s_Before.UnionWith(s_Snap);
            s_Snap.Clear(); s_Snap.UnionWith(s_Keys);
            s_ButtonsBefore.Clear(); s_ButtonsBefore.UnionWith(s_ButtonsSnap);
            s_ButtonsSnap.Clear(); s_ButtonsSnap.UnionWith(s_Buttons);
        }

        public static void Reset()
        {
            s_Keys.Clear(); s_Buttons.Clear(); s_Axes.Clear(); s_Snap.Clear(); s_Before.Clear();
            s_ButtonsSnap.Clear(); s_ButtonsBefore.Clear();
            s_DefinedAxes.Clear(); s_DefinedAxes.UnionWith(s_DefaultAxes);
            s_DefinedButtons.Clear(); s_DefinedButtons.UnionWith(s_DefaultAxes);
            s_Joysticks = new string[0];
            mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; inputString = "";
        }

        // ---- queries ----
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_Before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_Keys.Contains(key) && s_Before.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool anyKey => s_Keys.Count > 0 || s_Buttons.Count > 0;
        public static bool anyKeyDown
        {
            get
            {
                foreach (var k in s_Keys) if (!s_Before.Contains(k)) return true;
                return false;
            }
        }

        static void CheckButton(string name)
        {
            if (name == null || !s_DefinedButtons.Contains(name)) throw new ArgumentException("Input Button " + name + " is not setup.");
        }
        public static bool GetButton(string name) { CheckButton(name); return s_Buttons.Contains(name); }
        public static bool GetButtonDown(string name) { CheckButton(name); return s_Buttons.Contains(name) && !s_ButtonsBefore.Contains(name); }
        public static bool GetButtonUp(string name) { CheckButton(name); return !s_Buttons.Contains(name) && s_ButtonsBefore.Contains(name); }

        // Only axes that are set up can be read; others throw as the input manager does.
        public static float GetAxisRaw(string name)
        {
            if (name == null || !s_DefinedAxes.Contains(name)) throw new ArgumentException("Input Axis " + name + " is not setup.");
            return s_Axes.TryGetValue(name, out float v) ? v : 0f;
        }
        public static float GetAxis(string name) => GetAxisRaw(name);

        public static string[] GetJoystickNames() => (string[])s_Joysticks.Clone();

        static readonly Dictionary<string, KeyCode> s_Names = BuildNames();
        static Dictionary<string, KeyCode> BuildNames()
        {
            var d = new Dictionary<string, KeyCode>
            {
                ["space"] = KeyCode.Space, ["escape"] = KeyCode.Escape, ["return"] = KeyCode.Return, ["enter"] = KeyCode.KeypadEnter,
                ["tab"] = KeyCode.Tab, ["backspace"] = KeyCode.Backspace, ["delete"] = KeyCode.Delete, ["insert"] = KeyCode.Insert,
                ["home"] = KeyCode.Home, ["end"] = KeyCode.End, ["page up"] = KeyCode.PageUp, ["page down"] = KeyCode.PageDown,
                ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
                ["left shift"] = KeyCode.LeftShift, ["right shift"] = KeyCode.RightShift, ["left ctrl"] = KeyCode.LeftControl,
                ["right ctrl"] = KeyCode.RightControl, ["left alt"] = KeyCode.LeftAlt, ["right alt"] = KeyCode.RightAlt,
                ["print screen"] = KeyCode.Print, ["pause"] = KeyCode.Pause,
            };
            for (char c = 'a'; c <= 'z'; c++) d[c.ToString()] = KeyCode.A + (c - 'a');
            for (int i = 0; i <= 9; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
            for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
            for (int i = 0; i < 7; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
            for (int b = 0; b < 20; b++)
            {
                d["joystick button " + b] = KeyCode.JoystickButton0 + b;
                for (int j = 1; j <= 8; j++) d["joystick " + j + " button " + b] = KeyCode.Joystick1Button0 + (j - 1) * 20 + b;
            }
            return d;
        }
        static KeyCode KeyFromName(string name)
        {
            if (name != null && s_Names.TryGetValue(name, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
