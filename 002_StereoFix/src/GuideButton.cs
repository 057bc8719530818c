/*
 * Detects presses of the gamepad Guide button by reading XInput pad state through an entry point
 * loaded at run time, and on a press may open the SteamVR dashboard. Poll is the entry point.
 * Pressed reads the pads through Read, which resolves the function once through Resolve, and Poll
 * turns the combined button level into a single press event. Between calls it keeps the previous
 * level, a bitmask of pads that answered and the time of the next full scan.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace StereoFix
{
    // Watches the pad itself for the Guide button.
    //
    // The ordinary XInput state does not report this button; XInputGetStateEx, exported by
    // ordinal only, does, as bit 0x0400 of the buttons.
    internal static class GuideButton
    {
        /// <summary>
        /// Example: a Buttons value of 0x0410 has the Guide bit set, while 0x0010 does not.
        /// </summary>
        private const int GuideMask = 0x0400;
        private const int MaxPads = 4;
        private const int Success = 0;
        // XInputGetStateEx has no exported name, only this ordinal.
        private const int Ordinal = 100;
        private static readonly string[] Modules = { "xinput1_4.dll", "xinput1_3.dll", "xinput9_1_0.dll" };
        private const float RescanSeconds = 2f;

        /// <summary>
        /// Field order and sizes follow the native XINPUT_GAMEPAD layout that the call fills in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XInputGamepad
        {
            public ushort Buttons;
            public byte LeftTrigger;
            public byte RightTrigger;
            public short ThumbLX;
            public short ThumbLY;
            public short ThumbRX;
            public short ThumbRY;
        }

        private struct XInputState
        {
            public uint PacketNumber;
            public XInputGamepad Gamepad;
        }

        // Resolved at run time, so a missing DLL or export quietly leaves detection off.
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int XInputGetStateExDelegate(int index, out XInputState state);

        private static XInputGetStateExDelegate s_getState;
        private static string s_module;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr LoadLibraryA(string name);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, IntPtr ordinal);

        private static bool s_resolved;
        private static bool s_down;
        private static float s_nextScan = float.NegativeInfinity;
        /// <summary>
        /// Bit n set means pad n answered on its last read. Pads with a clear bit are only read
        /// during a scan.
        /// </summary>
        private static int s_connected;
        private static bool s_loggedMissing;
        private static bool s_loggedPress;

        internal static void Poll()
        {
            bool down = Pressed();
            // Only the up-to-down transition counts, so holding the button acts once and releasing
            // it does nothing.
            bool pressed = down && !s_down;
            s_down = down;
            if (!pressed)
            {
                return;
            }
            StereoCamera.LogOnce(ref s_loggedPress, "[StereoFix] gamepad: the Guide button reaches the game");
            if (HandsConfig.GuideDashboard)
            {
                Dashboard.Toggle();
            }
        }

        private static bool Pressed()
        {
            // Pads not connected are looked for again every RescanSeconds, so a pad plugged in
            // after launch is still found.
            bool scan = Time.unscaledTime >= s_nextScan;
            if (scan)
            {
                s_nextScan = Time.unscaledTime + RescanSeconds;
            }
            bool pressed = false;
            for (int pad = 0; pad < MaxPads; ++pad)
            {
                int bit = 1 << pad;
                // Example: pad 2 uses bit 4. If its last read failed, its bit is clear, so it is
                // skipped between scans and tried again at most two seconds later.
                if (!scan && (s_connected & bit) == 0)
                {
                    continue;
                }
                XInputState state;
                if (Read(pad, out state))
                {
                    s_connected |= bit;
                    // Read runs before this OR, so every candidate pad still updates s_connected
                    // after an earlier pad already showed a press.
                    pressed = pressed || (state.Gamepad.Buttons & GuideMask) != 0;
                }
                else
                {
                    // A failed read, including when no function was resolved, marks the pad as not
                    // connected.
                    s_connected &= ~bit;
                }
            }
            return pressed;
        }

        private static bool Read(int pad, out XInputState state)
        {
            state = default;
            Resolve();
            if (s_getState == null)
            {
                return false;
            }
            try
            {
                // Only a zero result counts as a read; any other return is treated as a
                // disconnected pad.
                return s_getState(pad, out state) == Success;
            }
            catch (Exception error)
            {
                // A throwing call drops the delegate, so every later Read returns false without
                // calling it.
                s_getState = null;
                StereoCamera.LogOnce(ref s_loggedMissing, "[StereoFix] gamepad: XInputGetStateEx failed (" + error.Message + ")");
                return false;
            }
        }

        // The first module that loads and exports the ordinal is used.
        private static void Resolve()
        {
            if (s_resolved)
            {
                return;
            }
            // Set first, so the module search runs only once even when it finds nothing.
            s_resolved = true;
            foreach (string module in Modules)
            {
                IntPtr handle = LoadLibraryA(module);
                if (handle == IntPtr.Zero)
                {
                    continue;
                }
                // The ordinal is passed as the pointer value itself, which GetProcAddress accepts
                // in place of a name.
                IntPtr function = GetProcAddress(handle, new IntPtr(Ordinal));
                if (function == IntPtr.Zero)
                {
                    continue;
                }
                s_getState = (XInputGetStateExDelegate)Marshal.GetDelegateForFunctionPointer(
                    function, typeof(XInputGetStateExDelegate));
                s_module = module;
                return;
            }
            StereoCamera.LogOnce(ref s_loggedMissing, "[StereoFix] gamepad: no XInputGetStateEx (ordinal 100) in "
                + string.Join(", ", Modules) + ", so the Guide button cannot be read");
        }

        // Logs where XInputGetStateEx came from and what pad 0 reports.
        internal static void Report()
        {
            XInputState state;
            bool ok = Read(0, out state);
            // Buttons prints as four hex digits, so a pad holding only Guide shows 0x0400.
            Debug.Log("[StereoFix] gamepad: XInputGetStateEx "
                + (s_getState == null ? "unavailable" : "from " + s_module)
                + ", pad 0 " + (ok ? "connected, buttons 0x" + state.Gamepad.Buttons.ToString("X4") : "not connected"));
        }
    }
}
