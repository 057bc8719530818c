/*
 * Sits between the game and Rewired's values: each entry point returns Rewired's value unchanged
 * unless Ready says the hand mode and an XR device are active. When ready, it calls EnsureFrame so
 * that HandsInput holds this frame's wand state before reading it. Buttons and the move flag are
 * ORed with the wands. The wands' move axis replaces Rewired's whenever it is non-zero, and smooth
 * turning adds to the look axis. Move also logs small, steady Rewired input while the wands are
 * idle.
 */
using UnityEngine;
using UnityEngine.XR;
using Object = UnityEngine.Object;

namespace StereoFix {
    public static partial class Hands {
        public static Vector2 Move(Vector2 rewired) {
            if (!Ready()) {
                return rewired;
            }
            EnsureFrame();
            Vector2 axis = HandsInput.MoveAxis();
            // A non-zero wand axis wins outright and restarts the drift watch.
            if (axis != Vector2.zero) {
                s_rewiredWalkSince = float.NegativeInfinity;
                return axis;
            }
            // Non-zero Rewired input below DriftMagnitude (0.45) starts a timer. After
            // DriftSeconds (4) it logs at most once every 10 s. For example, a stick resting at
            // 0.2 logs after 4 s and again no sooner than 10 s later. Zero or stronger input
            // resets the timer.
            if (rewired != Vector2.zero && rewired.magnitude < DriftMagnitude) {
                if (s_rewiredWalkSince == float.NegativeInfinity) {
                    s_rewiredWalkSince = Time.unscaledTime;
                } else if (Time.unscaledTime - s_rewiredWalkSince > DriftSeconds && Time.unscaledTime >= s_nextDriftLog) {
                    s_nextDriftLog = Time.unscaledTime + 10f;
                    Debug.Log("[StereoFix] hands: the game's own controller has been walking the player for " +
                        (Time.unscaledTime - s_rewiredWalkSince).ToString("F0") + " s at " + rewired.ToString("F2") + " with the wands idle - a drifting stick?");
                }
            } else {
                s_rewiredWalkSince = float.NegativeInfinity;
            }
            return rewired;
        }

        public static bool OrMove(bool rewired) {
            // && binds tighter than ||, so Ready, and with it the config poll, runs only when
            // Rewired reports no move.
            return rewired || Ready() && MoveActive();
        }

        // Smooth turning adds the wand's turn axis to the game's look input.
        public static Vector2 Look(Vector2 rewired) {
            if (!Ready() || HandsConfig.Turn != HandsConfig.TurnSmooth) {
                return rewired;
            }
            EnsureFrame();
            float turn = HandsInput.TurnAxis();
            // Only x changes. The game's vertical look is passed through unchanged.
            return turn != 0f ? new Vector2(rewired.x + turn * HandsConfig.TurnScale, rewired.y) : rewired;
        }

        public static bool Or(bool rewired, int id) {
            // A true Rewired value returns early without touching the wands.
            if (rewired || !Ready()) {
                return rewired;
            }
            EnsureFrame();
            // The interact ids read only the pointing wand, while jump, menu and back read either
            // hand. Unknown ids give false.
            switch (id) {
                case IdInteractDown: return HandsInput.Down(HandsConfig.BindInteract, true);
                case IdInteract: return HandsInput.Held(HandsConfig.BindInteract, true);
                case IdInteractUp: return HandsInput.Up(HandsConfig.BindInteract, true);
                case IdJumpDown: return HandsInput.Down(HandsConfig.BindJump, false);
                case IdMenuDown: return HandsInput.Down(HandsConfig.BindMenu, false);
                case IdMenu: return HandsInput.Held(HandsConfig.BindMenu, false);
                case IdBack: return HandsInput.Down(HandsConfig.BindBack, false);
                default: return false;
            }
        }

        // Reported as a joystick only while a hand was the last thing used.
        public static bool Joystick(bool rewired) {
            if (!Ready()) {
                return rewired;
            }
            EnsureFrame();
            return rewired || Active && HandsInput.HandsUsedLast;
        }

        public static int Hardware(int rewired, int gamepad) {
            if (!Ready() || !HandsConfig.GamepadIcons) {
                return rewired;
            }
            EnsureFrame();
            // Gamepad glyphs are chosen only while a hand is connected and the wands were the last
            // controller used. Otherwise Rewired's hardware value is kept.
            return Active && HandsInput.HandsUsedLast ? gamepad : rewired;
        }

        static bool Ready() {
            HandsConfig.Poll();
            // Needs the hand mode on, XR enabled and an active XR device.
            return HandsConfig.Enabled && XRSettings.enabled && XRSettings.isDeviceActive;
        }

        internal static bool MenuReady() {
            if (!Ready()) {
                return false;
            }
            EnsureFrame();
            // True while a wand is connected, or the fake hand is in use, with the mode ready.
            return Active;
        }

        static bool MoveActive() {
            EnsureFrame();
            return HandsInput.MoveAxis() != Vector2.zero;
        }
    }
}
