/*
 * Holds the hand mode's settings as static fields and keeps them in step with a key=value text
 * file in the folder above the game's data folder. Poll checks the file at most once every
 * PollSeconds of real time and reloads it only when its last-write time changes. Each reload first
 * restores the built-in defaults and then applies the file's lines, so the file lists only what
 * differs from the defaults. Deleting the file counts as a change and brings the defaults back,
 * and Version goes up on every reload. Parse sends each key to a small parser that falls back to
 * the default when the value is unreadable.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace StereoFix {
    // Switches for the hand-controller mode, read from StereoFix.hands.txt beside the game's
    // data folder and re-read whenever the file changes, so nothing needs a restart.
    //
    // key=value, # starts a comment, unknown keys are ignored.
    public static class HandsConfig {
        /// <summary>
        /// Resolved once in Poll against the parent of Application.dataPath.
        /// </summary>
        const string FileName = "StereoFix.hands.txt";
        /// <summary>
        /// Keeps file-system checks to at most two a second, in real time.
        /// </summary>
        const float PollSeconds = 0.5f;

        // hands: the whole mode. 0 leaves every input path as the game had it.
        public static bool Enabled = true;

        // diag: log controller and hand state.
        public static bool Diag;

        // Which wand is the pointing hand.
        public static bool PointerRight = true;

        // swaphands=1 swaps which wand aims.
        public static bool SwapHands;

        // aimpitch: tilt applied on top of the controller's own pitch. Degrees.
        public static float AimPitch = 45f;

        // dot / laser: the pointer's world decorations.
        public static bool Dot = true;
        public static float DotHighlight = 3.2f;
        public static bool Laser = false;

        // crosshair=1 leaves the game's own crosshair visible while the wands are in play.
        public static bool HudCrosshair = false;

        // fakehand=N: a pretend hand beside the head, for testing without controllers.
        public static int FakeHand = 0;

        /// <summary>
        /// Set off only by guide=off (any case) or guide=0. Any other value leaves it on.
        /// </summary>
        public static bool GuideDashboard = true;
        /// <summary>
        /// dashboardkey takes a KeyCode name in any case, or none/off for KeyCode.None. An unknown
        /// name is logged and End is kept.
        /// </summary>
        public static KeyCode DashboardKey = KeyCode.End;

        // carryhand=1 turns the body toward the pointing wand, at most carryyaw degrees off
        // the body's forward.
        public static bool CarryHand = false;
        /// <summary>
        /// Parse clamps this to 0..180. At 180, CarryForward follows the wand with no limit.
        /// </summary>
        public static float CarryYaw = 90f;

        // Turning: 0 off, 1 snap by snapdeg, 2 smooth scaled by turnscale.
        public const int TurnOff = 0;
        /// <summary>
        /// turn=smooth selects smooth turning and turn=off or turn=0 turns it off; any other value
        /// gives snap.
        /// </summary>
        public const int TurnSnap = 1;
        public const int TurnSmooth = 2;
        public static int Turn = TurnSnap;
        /// <summary>
        /// Degrees per snap step. SnapTurn applies the sign of the pad's x to it.
        /// </summary>
        public static float SnapDegrees = 45f;
        /// <summary>
        /// Multiplies the pad's x before it is added to the game's look x in smooth mode.
        /// </summary>
        public static float TurnScale = 1f;

        /// <summary>
        /// When on, smooth and snap turning both need the pointing pad clicked, because TurnAxis
        /// reads zero without a click.
        /// </summary>
        public static bool TurnClick = true;

        /// <summary>
        /// When on, the walking pad walks while touched; when off, it walks only while clicked.
        /// </summary>
        public static bool MoveOnTouch = true;

        public static bool MoveFull = false;
        /// <summary>
        /// Pad deflections shorter than this do not walk. This is also where the speed curve
        /// starts.
        /// </summary>
        public static float MoveDeadzone = 0.3f;

        public static float MoveEdge = 0.9f;
        /// <summary>
        /// With the defaults (dead zone 0.3, edge 0.9, curve 6), a deflection of 0.6 gives a
        /// fraction of 0.5. 0.5^6 is about 0.016, which the floor in Speed raises to 0.1. Full
        /// speed starts at 0.9.
        /// </summary>
        public static float MoveCurve = 6f;

        /// <summary>
        /// The walk's x is zeroed when |x| is under this times |y|. For example, pad (0.2, 0.8)
        /// gives 0.2 &lt; 0.28, so the player walks straight ahead.
        /// </summary>
        public static float MoveStraight = 0.35f;

        /// <summary>
        /// Seconds that the last walk carries on after a jump press, and the longest gap since the
        /// last walk for which a held jump still carries it.
        /// </summary>
        public static float MoveHold = 0.8f;

        /// <summary>
        /// Turns on the thumb check that TrackTouch runs on Vive trackpads.
        /// </summary>
        public static bool PadCheck = true;

        /// <summary>
        /// In smooth and snap turning, a pointing pad x smaller than this in magnitude reads as
        /// zero.
        /// </summary>
        public static float Deadzone = 0.15f;
        /// <summary>
        /// Trigger hysteresis: the trigger presses at 0.6 or more and releases only at 0.4 or less.
        /// A reading of 0.5 keeps whatever state it already had.
        /// </summary>
        public static float TriggerOn = 0.6f;
        public static float TriggerOff = 0.4f;

        // icons=keep leaves the game's button glyphs alone.
        public static bool GamepadIcons = true;

        public static bool Haptics = true;
        public static float HapticGain = 2.5f;
        public static float HapticHold = 0.25f;
        /// <summary>
        /// Parse clamps this to 1..2.
        /// </summary>
        public static int HapticRate = 2;
        public static int HapticTest = 0;

        // Bumped on every reload.
        public static int Version;

        /// <summary>
        /// Default bindings, restored by Reset. Jump and back share the grip.
        /// </summary>
        public static int BindInteract = HandsInput.BindTrigger;
        public static int BindJump = HandsInput.BindGrip;
        public static int BindMenu = HandsInput.BindPrimary;
        public static int BindBack = HandsInput.BindGrip;
        // Binds: 0 none, 1 trigger, 2 grip, 3 primary, 4 secondary, 5 pad click.

        static string s_path;
        static float s_nextPoll = float.NegativeInfinity;
        static DateTime s_stamp = DateTime.MinValue;

        public static void Poll() {
            // Rate limit: calls made before s_nextPoll return at once, even from several entry
            // points in one frame.
            if (Time.realtimeSinceStartup < s_nextPoll) {
                return;
            }
            s_nextPoll = Time.realtimeSinceStartup + PollSeconds;
            try {
                if (s_path == null) {
                    s_path = Path.Combine(Path.GetFullPath(Path.Combine(Application.dataPath, "..")), FileName);
                }
                // A missing file gives MinValue, which equals the initial stamp. So if there is no
                // file at startup, nothing is reloaded and the field initialisers stand.
                DateTime stamp = File.Exists(s_path) ? File.GetLastWriteTimeUtc(s_path) : DateTime.MinValue;
                if (stamp == s_stamp) {
                    return;
                }
                // Lines are read before the stamp is stored. If reading throws, the stamp is not
                // advanced and the next poll tries again.
                string[] lines = stamp == DateTime.MinValue ? null : File.ReadAllLines(s_path);
                s_stamp = stamp;
                Version++;

                // Removing a line puts a switch back where the code put it; it does not leave
                // whatever the last value was standing.
                Reset();
                // The file was removed: defaults only, with no log line.
                if (stamp == DateTime.MinValue) {
                    return;
                }

                Parse(lines);
                Debug.Log("[StereoFix] hands config: hands=" + (Enabled ? 1 : 0) +
                    " diag=" + (Diag ? 1 : 0) +
                    " pointer=" + (PointerRight ? "right" : "left") +
                    " swaphands=" + (SwapHands ? 1 : 0) +
                    " aimpitch=" + AimPitch +
                    " dot=" + (Dot ? 1 : 0) +
                    " laser=" + (Laser ? 1 : 0) +
                    " crosshair=" + (HudCrosshair ? 1 : 0) +
                    " fakehand=" + FakeHand);
            } catch (IOException e) {
                // The settings from before this poll stay in place.
                Debug.Log("[StereoFix] hands config: unreadable (" + e.Message + ")");
            }
        }

        /// <summary>
        /// These values must match the field initialisers and the fallbacks in Parse. Otherwise a
        /// setting left out of the file would differ between startup and a reload.
        /// </summary>
        static void Reset() {
            Enabled = true;
            Diag = false;
            PointerRight = true;
            SwapHands = false;
            AimPitch = 45f;
            Dot = true;
            DotHighlight = 3.2f;
            Laser = false;
            HudCrosshair = false;
            FakeHand = 0;
            GuideDashboard = true;
            DashboardKey = KeyCode.End;
            CarryHand = false;
            CarryYaw = 90f;
            Turn = TurnSnap;
            SnapDegrees = 45f;
            TurnScale = 1f;
            TurnClick = true;
            MoveOnTouch = true;
            MoveFull = false;
            MoveDeadzone = 0.3f;
            MoveEdge = 0.9f;
            MoveCurve = 6f;
            MoveStraight = 0.35f;
            MoveHold = 0.8f;
            PadCheck = true;
            Deadzone = 0.15f;
            TriggerOn = 0.6f;
            TriggerOff = 0.4f;
            GamepadIcons = true;
            Haptics = true;
            HapticGain = 2.5f;
            HapticHold = 0.25f;
            HapticRate = 2;
            HapticTest = 0;
            BindInteract = HandsInput.BindTrigger;
            BindJump = HandsInput.BindGrip;
            BindMenu = HandsInput.BindPrimary;
            BindBack = HandsInput.BindGrip;
        }

        static void Parse(string[] lines) {
            foreach (string raw in lines) {
                // Anything from # onwards is dropped, so "dot=0 # off" reads as "dot=0".
                string line = raw.Trim();
                int comment = line.IndexOf('#');
                if (comment >= 0) {
                    line = line.Substring(0, comment).Trim();
                }
                int eq = line.IndexOf('=');
                // Skips blank lines, lines with no '=', and lines with nothing before it, such as
                // "=1".
                if (eq <= 0) {
                    continue;
                }
                // Keys are matched in lower case. When a key appears twice, the later line wins
                // because each line simply assigns its value.
                string key = line.Substring(0, eq).Trim().ToLowerInvariant();
                string value = line.Substring(eq + 1).Trim();
                switch (key) {
                    case "hands":
                        // Int falls back on text that is not an integer. For example, "hands=yes"
                        // falls back to 1 and leaves the mode on.
                        Enabled = Int(value, 1) != 0;
                        break;
                    case "diag":
                        Diag = Int(value, 0) != 0;
                        break;
                    case "pointer":
                        // Any value other than "left" (any case) selects the right hand.
                        PointerRight = !value.Equals("left", StringComparison.OrdinalIgnoreCase);
                        break;
                    case "swaphands":
                        SwapHands = Int(value, 0) != 0;
                        break;
                    case "aimpitch":
                        AimPitch = Float(value, 45f);
                        break;
                    case "dot":
                        Dot = Int(value, 1) != 0;
                        break;
                    case "dothighlight":
                        DotHighlight = Float(value, 3.2f);
                        break;
                    case "laser":
                        Laser = Int(value, 0) != 0;
                        break;
                    case "crosshair":
                        HudCrosshair = Int(value, 0) != 0;
                        break;
                    case "fakehand":
                        FakeHand = Int(value, 0);
                        break;
                    case "guide":
                        GuideDashboard = !value.Equals("off", StringComparison.OrdinalIgnoreCase) && value != "0";
                        break;
                    case "dashboardkey":
                        DashboardKey = Key(value, KeyCode.End);
                        break;
                    case "carryhand":
                        CarryHand = Int(value, 0) != 0;
                        break;
                    case "carryyaw":
                        CarryYaw = Mathf.Clamp(Float(value, 90f), 0f, 180f);
                        break;
                    case "turn":
                        Turn = TurnMode(value);
                        break;
                    case "snapdeg":
                        SnapDegrees = Float(value, 45f);
                        break;
                    case "turnscale":
                        TurnScale = Float(value, 1f);
                        break;
                    case "turnclick":
                        TurnClick = Int(value, 1) != 0;
                        break;
                    case "moveontouch":
                        MoveOnTouch = Int(value, 1) != 0;
                        break;
                    case "movefull":
                        MoveFull = Int(value, 0) != 0;
                        break;
                    case "movedeadzone":
                        MoveDeadzone = Float(value, 0.3f);
                        break;
                    case "moveedge":
                        MoveEdge = Float(value, 0.9f);
                        break;
                    case "movecurve":
                        MoveCurve = Float(value, 6f);
                        break;
                    case "movestraight":
                        MoveStraight = Float(value, 0.35f);
                        break;
                    case "movehold":
                        MoveHold = Float(value, 0.8f);
                        break;
                    case "padcheck":
                        PadCheck = Int(value, 1) != 0;
                        break;
                    case "deadzone":
                        Deadzone = Float(value, 0.15f);
                        break;
                    case "triggeron":
                        TriggerOn = Float(value, 0.6f);
                        break;
                    case "triggeroff":
                        TriggerOff = Float(value, 0.4f);
                        break;
                    case "icons":
                        // Any value other than "keep" (any case) enables the gamepad glyphs.
                        GamepadIcons = !value.Equals("keep", StringComparison.OrdinalIgnoreCase);
                        break;
                    case "haptics":
                        Haptics = Int(value, 1) != 0;
                        break;
                    case "hapticgain":
                        HapticGain = Float(value, 2.5f);
                        break;
                    case "haptichold":
                        HapticHold = Float(value, 0.25f);
                        break;
                    case "hapticrate":
                        HapticRate = Mathf.Clamp(Int(value, 2), 1, 2);
                        break;
                    case "haptictest":
                        HapticTest = Int(value, 0);
                        break;
                    case "bind.menu":
                        BindMenu = Bind(value, HandsInput.BindPrimary);
                        break;
                    case "bind.interact":
                        BindInteract = Bind(value, HandsInput.BindTrigger);
                        break;
                    case "bind.jump":
                        BindJump = Bind(value, HandsInput.BindGrip);
                        break;
                    case "bind.back":
                        BindBack = Bind(value, HandsInput.BindGrip);
                        break;
                }
            }
        }

        /// <summary>
        /// Matches "smooth" and "off" in any case.
        /// </summary>
        static int TurnMode(string value) {
            if (value.Equals("smooth", StringComparison.OrdinalIgnoreCase)) {
                return TurnSmooth;
            }
            if (value.Equals("off", StringComparison.OrdinalIgnoreCase) || value == "0") {
                return TurnOff;
            }
            return TurnSnap;
        }

        static KeyCode Key(string value, KeyCode fallback) {
            if (value.Equals("none", StringComparison.OrdinalIgnoreCase) ||
                value.Equals("off", StringComparison.OrdinalIgnoreCase)) {
                return KeyCode.None;
            }
            try {
                // Enum.Parse ignores case here. Names that are not KeyCode members, and empty
                // text, throw ArgumentException, which the catch handles.
                return (KeyCode) Enum.Parse(typeof(KeyCode), value, true);
            } catch (ArgumentException) {
                Debug.Log("[StereoFix] hands config: \"" + value + "\" is not a key name, keeping " + fallback);
                return fallback;
            }
        }

        /// <summary>
        /// Accepts synonyms: menu for primary, click for padclick and off for none. An unknown word
        /// silently returns the caller's default.
        /// </summary>
        static int Bind(string value, int fallback) {
            switch (value.ToLowerInvariant()) {
                case "trigger":
                    return HandsInput.BindTrigger;
                case "grip":
                    return HandsInput.BindGrip;
                case "primary":
                case "menu":
                    return HandsInput.BindPrimary;
                case "secondary":
                    return HandsInput.BindSecondary;
                case "padclick":
                case "click":
                    return HandsInput.BindPadClick;
                case "none":
                case "off":
                    return HandsInput.BindNone;
                default:
                    return fallback;
            }
        }

        static float Float(string value, float fallback) {
            float result;
            // Invariant culture, so "0.5" parses whatever the system locale is, while "0,5" falls
            // back to the default.
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : fallback;
        }

        static int Int(string value, int fallback) {
            int result;
            // Allows surrounding spaces and a sign but no decimals, so "1.0" falls back to the
            // default.
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
        }
    }
}
