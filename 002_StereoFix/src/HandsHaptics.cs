using System;
using Rewired;
using UnityEngine;
using UnityEngine.XR;

namespace StereoFix
{
    // Passes the game's rumble on to the wands. Each frame that the level holds,
    // both active wands get a short haptic impulse through Unity's XR layer.
    public static class HandsHaptics
    {
        // A pulse shorter than a slow frame still runs its length: a rapid event may
        // be what moves the motor, and each frame sends another pulse of its own.
        private const float PulseSeconds = 0.02f;

        /// <summary>
        /// Rumble strength after gain and clamp, 0 to 1; zero means no game rumble.
        /// </summary>
        private static float s_level;
        private static bool s_loggedFirst;

        // The level sent this frame. It is sent again before rendering when two
        // pulses a frame are asked for.
        private static float s_sendLevel;
        private static InputDevice s_left;
        private static InputDevice s_right;
        private static bool s_leftActive;
        private static bool s_rightActive;
        private static bool s_registered;

        // The amplitudes the haptic test cycles through, one second each.
        private static readonly float[] TestLevels = new[] { 0.1f, 0.2f, 0.5f, 1f };

        // The pulse rates the haptic test cycles through, one second each, at full
        // amplitude.
        private static readonly int[] TestRates = new[] { 1, 2 };
        private static int s_testKind;
        private static float s_until = float.NegativeInfinity;

        // How many pulses go out per frame.
        private static int s_sendRate = 1;

        private static int s_testVersion = -1;
        private static float s_testStart = float.NegativeInfinity;
        private static int s_testStep = -1;

        private static float s_nextContinuousLog;

        // Sent through Rewired. `level` is what the game asked for, the ini gain
        // what reaches the wands.
        public static void Vibrate(Player player, int motor, float level, float duration)
        {
            player.SetVibration(motor, level, duration);
            if (motor == 0)
            {
                if (HandsConfig.Diag)
                {
                    Debug.Log("[StereoFix] hands rumble: impulse level " + level.ToString("F2") +
                        " for " + duration.ToString("F2") + " s -> wands " +
                        Mathf.Clamp01(level * HandsConfig.HapticGain).ToString("F2"));
                }
                Set(level, duration);
            }
        }

        public static void VibrateContinuous(Player player, int motor, float level)
        {
            player.SetVibration(motor, level);
            if (motor == 0)
            {
                // Taken before Set moves s_level and s_until, so it tells a fresh start from a
                // running rumble.
                bool starting = s_level <= 0f || Time.unscaledTime >= s_until;
                if (HandsConfig.Diag && level > 0f)
                {
                    if (starting || Time.unscaledTime >= s_nextContinuousLog)
                    {
                        // Only the start and at most one line every half second are logged while
                        // the rumble runs.
                        s_nextContinuousLog = Time.unscaledTime + 0.5f;
                        Debug.Log("[StereoFix] hands rumble: " + (starting ? "continuous start" : "continuous") +
                            " level " + level.ToString("F2") + " -> wands " +
                            Mathf.Clamp01(level * HandsConfig.HapticGain).ToString("F2"));
                    }
                }
                // Each call pushes the end out by HapticHold, so the rumble stops that long after
                // the game stops calling.
                Set(level, HandsConfig.HapticHold);
            }
        }

        // A short confirming pulse on the active wands.
        internal static void Confirm()
        {
            Send(0.8f);
            // Set directly, not through Set, so the gain is not applied. Tick keeps pulsing 0.8
            // for 0.15 s after this first pulse.
            s_level = 0.8f;
            s_until = Time.unscaledTime + 0.15f;
        }

        public static void StopVibration(Player player)
        {
            player.StopVibration();
            if (HandsConfig.Diag && s_level > 0f && Time.unscaledTime < s_until)
            {
                Debug.Log("[StereoFix] hands rumble: stopped by the game");
            }
            s_level = 0f;
        }

        private static void Set(float level, float seconds)
        {
            // A zero or negative level clears the rumble and leaves s_until as it was.
            if (level <= 0f)
            {
                s_level = 0f;
                return;
            }

            // Example: level 0.6 with gain 2 gives 1.2, clamped to 1.
            s_level = Mathf.Clamp01(level * HandsConfig.HapticGain);
            s_until = Time.unscaledTime + seconds;

            // Logged once per run, and only while the hands are active.
            if (!s_loggedFirst && Hands.Active)
            {
                s_loggedFirst = true;
                Debug.Log("[StereoFix] hands: first rumble reached the wands (game level " +
                    level.ToString("F2") + ", sent " + s_level.ToString("F2") + ")");
            }
        }

        // Once a frame: pulse the test level, or the game's rumble while it lasts.
        internal static void Tick(InputDevice left, bool leftActive, InputDevice right, bool rightActive)
        {
            // Kept so that Send, Confirm and OnBeforeRender use this frame's devices.
            s_left = left;
            s_right = right;
            s_leftActive = leftActive;
            s_rightActive = rightActive;
            // Cleared first so OnBeforeRender never repeats a level from an earlier frame.
            s_sendLevel = 0;
            // Set before TestLevel, because a rate test overrides it.
            s_sendRate = HandsConfig.HapticRate;

            // A running test takes precedence over the game's rumble. The Haptics switch only
            // silences the game's rumble.
            float level = TestLevel(leftActive || rightActive);
            if (level <= 0f)
            {
                if (!HandsConfig.Haptics || s_level <= 0f || Time.unscaledTime >= s_until)
                {
                    s_level = 0f;
                    return;
                }
                level = s_level;
            }

            s_sendLevel = level;
            Send(level);

            // Registered only once. The handler checks s_sendRate itself, so a later rate of 1
            // stops the second pulse.
            if (s_sendRate >= 2 && !s_registered)
            {
                s_registered = true;
                Application.onBeforeRender += OnBeforeRender;
            }
        }

        // The second pulse of the frame, when two pulses a frame are asked for.
        private static void OnBeforeRender()
        {
            if (s_sendRate >= 2 && s_sendLevel > 0f)
            {
                Send(s_sendLevel);
            }
            // Cleared so there is at most one extra pulse for each Tick.
            s_sendLevel = 0;
        }

        private static void Send(float level)
        {
            if (s_leftActive)
            {
                s_left.SendHapticImpulse(0, level, PulseSeconds);
            }
            if (s_rightActive)
            {
                s_right.SendHapticImpulse(0, level, PulseSeconds);
            }
        }

        // The haptic test, started three seconds after the hands config changes
        // while a hand is present: amplitudes 0.1, 0.2, 0.5 and 1, or on value 2 and
        // above one and two pulses a frame at full amplitude, each for one second
        // with a second of rest after it.
        private static float TestLevel(bool anyHand)
        {
            // A new config version starts the test once, but only when a hand is present.
            // Otherwise it waits for one.
            if (HandsConfig.HapticTest > 0 && HandsConfig.Version != s_testVersion && anyHand)
            {
                s_testVersion = HandsConfig.Version;
                s_testKind = HandsConfig.HapticTest;
                s_testStart = Time.unscaledTime + 3f;
                // Set to -1 so the first step is logged.
                s_testStep = -1;

                Debug.Log(s_testKind >= 2
                    ? "[StereoFix] hands haptic test: amplitude 1.0 at 1 pulse per frame, then 2 - one second each, one second apart"
                    : "[StereoFix] hands haptic test: amplitudes 0.1, 0.2, 0.5, 1.0 - one second each, one second apart");
            }

            int steps = s_testKind >= 2 ? TestRates.Length : TestLevels.Length;
            float t = Time.unscaledTime - s_testStart;
            // Before any test, s_testStart is negative infinity, so t is infinite and nothing
            // runs. Example: four amplitudes span 8 s, and two rates span 4 s.
            if (t < 0 || t >= steps * 2)
            {
                return 0f;
            }

            // Each step lasts two seconds: on for the first, rest for the second. At t = 2.5 it is
            // step 1, on.
            int step = (int)(t / 2);
            bool on = t - step * 2 < 1f;
            if (s_testKind >= 2)
            {
                // Also set during the rest second, where it has no effect because no level is
                // sent.
                s_sendRate = TestRates[step];
            }
            if (on && step != s_testStep)
            {
                s_testStep = step;
                Debug.Log("[StereoFix] hands haptic test: " + (s_testKind >= 2
                    ? TestRates[step] + " pulse(s) per frame"
                    : "amplitude " + TestLevels[step].ToString("F1")));
            }

            return on ? (s_testKind >= 2 ? 1f : TestLevels[step]) : 0f;
        }
    }
}
