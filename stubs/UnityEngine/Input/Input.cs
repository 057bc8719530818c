// Stand-in for UnityEngine.Input (Unity engine, legacy input manager): answers from what the host or a test feeds for the current frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Fed state (what is held now) and the state seen at the previous frame start.
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        // The keys of the input manager's default buttons and axes (an axis: negative key, its alternative, positive key, its alternative).
        static readonly Dictionary<string, KeyCode> s_ButtonKeys = new Dictionary<string, KeyCode> { { "Submit", KeyCode.Return }, { "Cancel", KeyCode.Escape } };
        static readonly Dictionary<string, KeyCode[]> s_AxisKeys = new Dictionary<string, KeyCode[]>
        {
            { "Horizontal", new[] { KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D } },
            { "Vertical", new[] { KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W } },
        };
        static readonly HashSet<string> s_DefinedAxes = new HashSet<string>();
        static readonly HashSet<string> s_DefinedButtons = new HashSet<string>();
        // Snapshots: what was fed at the start of this frame (s_Snap) and of the previous one (s_Before).
        // Down/Up compare the live feed with s_Before, so a press fed between frames is "down" in the next frame.
        static readonly HashSet<KeyCode> s_Snap = new HashSet<KeyCode>(), s_Before = new HashSet<KeyCode>();
        static string[] s_Joysticks = new string[0];

        static readonly string[] s_DefaultAxes = { "Horizontal", "Vertical", "Fire1", "Fire2", "Fire3", "Jump", "Mouse X", "Mouse Y", "Mouse ScrollWheel", "Submit", "Cancel" };

        static Input() { Reset(); }

        // ---- feed API (host/tests) ----
        public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }

        // Called by the engine loop at the start of every frame.
        public static void NextFrame()
        {
            s_Before.Clear(); s_Before.UnionWith(s_Snap);
            s_Snap.Clear(); s_Snap.UnionWith(s_Keys);
        }

        public static void Reset()
        {
            s_Keys.Clear(); s_Snap.Clear(); s_Before.Clear();
            s_DefinedAxes.Clear(); s_DefinedAxes.UnionWith(s_DefaultAxes);
            s_DefinedButtons.Clear(); s_DefinedButtons.UnionWith(s_DefaultAxes);
            s_Joysticks = new string[0];
        }

        // ---- queries ----
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_Before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_Keys.Contains(key) && s_Before.Contains(key);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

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
        public static bool GetButtonDown(string name) { CheckButton(name); return s_ButtonKeys.TryGetValue(name, out KeyCode key) && GetKeyDown(key); }

        // Only axes that are set up can be read; others throw as the input manager does.
        public static float GetAxisRaw(string name)
        {
            if (name == null || !s_DefinedAxes.Contains(name)) throw new ArgumentException("Input Axis " + name + " is not setup.");
            if (!s_AxisKeys.TryGetValue(name, out KeyCode[] k)) return 0f;
            return (GetKey(k[2]) || GetKey(k[3]) ? 1f : 0f) - (GetKey(k[0]) || GetKey(k[1]) ? 1f : 0f);
        }
        public static float GetAxis(string name) => GetAxisRaw(name);

        public static string[] GetJoystickNames() => (string[])s_Joysticks.Clone();
    }
}
