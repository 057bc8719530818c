/*
 * Holds menu placement and fade settings as static fields, refreshed from StereoFix.menu.txt in
 * the folder above the game's data folder. Poll checks at most every quarter second of real time
 * and compares the file's last write time with the last one seen. On a change it resets every
 * field to its default before parsing, so a removed key or a deleted file brings the defaults
 * back. Each applied change raises Version once, so a caller can compare it with a value it kept.
 */
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

namespace StereoFix {
    /// <summary>
    /// Menu placement and fade settings, read from a file beside the game.
    /// Version counts only actual changes so readers redraw once rather than every frame.
    /// </summary>
    public static class MenuConfig {
        public const int ModeOff = -1;
        public const int ModeWorldSpace = 0;
        public const int ModeScreenSpaceCamera = 1;
        public const int ModeChildOfCamera = 2;

        public const int FadeReparent = 0;
        public const int FadeMirror = 1;
        public const int FadeOff = 2;

        public static int Mode = ModeWorldSpace;
        public static float Distance = 1.8f;
        public static float Scale = 0.0012f;

        /// <summary>
        /// Sideways offset of the menu. Negative values move it to the left.
        /// </summary>
        public static float OffsetX = 0.2f;
        public static float OffsetY = 0f;

        /// <summary>
        /// The layer the menu canvas is put on. -1 means automatic.
        /// </summary>
        public static int Layer = -1;

        public static int Fade = FadeReparent;

        public static float FadeDistance = 0.25f;

        public static float FadeCover = 8f;

        public static bool Raycaster = false;

        /// <summary>
        /// Dynamic pixels per unit for the menu canvas.
        /// </summary>
        public static float DynamicPixelsPerUnit = 0f;

        static float s_nextPoll = float.NegativeInfinity;
        static DateTime s_stamp = DateTime.MinValue;
        static string s_path;

        public static int Version { get; private set; }

        public static void Poll() {
            if (Time.realtimeSinceStartup < s_nextPoll) {
                return;
            }
            // The next poll time moves forward before the try, so a read that throws is retried no
            // sooner than 0.25 s later.
            s_nextPoll = Time.realtimeSinceStartup + 0.25f;
            try {
                if (s_path == null) {
                    s_path = Path.Combine(Path.GetFullPath(
                        Path.Combine(Application.dataPath, "..")), "StereoFix.menu.txt");
                }
                // A missing file maps to DateTime.MinValue, the same as the starting stamp, so
                // with no file at startup Poll returns here and Version stays 0; deleting the file
                // later does count as a change.
                DateTime stamp = File.Exists(s_path) ? File.GetLastWriteTimeUtc(s_path) : DateTime.MinValue;
                if (stamp == s_stamp) {
                    return;
                }
                // The lines are read before the stamp is stored, so a read that throws leaves the
                // old stamp and the next poll tries again.
                string[] lines = stamp == DateTime.MinValue ? null : File.ReadAllLines(s_path);
                s_stamp = stamp;
                Reset();
                if (stamp != DateTime.MinValue) {
                    Parse(lines);
                }
                Version++;
                Debug.Log("[StereoFix] menu config: mode=" + Mode + " distance=" + Distance
                    + " scale=" + Scale + " layer=" + (Layer < 0 ? "auto" : Layer.ToString())
                    + " fade=" + Fade + " raycaster=" + (Raycaster ? 1 : 0));
            } catch (IOException error) {
                Debug.Log("[StereoFix] menu config: unreadable (" + error.Message + ")");
            }
        }

        static void Reset() {
            Mode = ModeWorldSpace;
            Distance = 1.8f;
            Scale = 0.0012f;
            OffsetX = 0.2f;
            OffsetY = 0f;
            Layer = -1;
            Fade = FadeReparent;
            Raycaster = false;
            FadeDistance = 0.25f;
            FadeCover = 8f;
            DynamicPixelsPerUnit = 0f;
        }

        static void Parse(string[] lines) {
            foreach (string entry in lines) {
                string line = entry.Trim();
                // Text after a '#' is dropped, so "distance = 2 # closer" yields the value "2".
                int comment = line.IndexOf('#');
                if (comment >= 0) {
                    line = line.Substring(0, comment).Trim();
                }
                int equals = line.IndexOf('=');
                // Skips lines with no '=' and lines with an empty key such as "=3".
                if (equals <= 0) {
                    continue;
                }
                // Keys ignore case, and when a key repeats, the last line wins.
                string key = line.Substring(0, equals).Trim().ToLowerInvariant();
                string value = line.Substring(equals + 1).Trim();
                switch (key) {
                    // An unparsable value keeps whatever the field already holds, which is the
                    // default or an earlier line's value.
                    case "mode": Mode = Int(value, Mode); break;
                    case "distance": Distance = Float(value, Distance); break;
                    case "scale": Scale = Float(value, Scale); break;
                    case "offsetx": OffsetX = Float(value, OffsetX); break;
                    case "offsety": OffsetY = Float(value, OffsetY); break;
                    // "auto" in any case gives -1; other text goes through Int and keeps the
                    // earlier layer if it does not parse.
                    case "layer": Layer = value.ToLowerInvariant() == "auto" ? -1 : Int(value, Layer); break;
                    case "fade":
                        string word = value.ToLowerInvariant();
                        // Any other word selects FadeReparent, so "fade = 1" gives FadeReparent,
                        // not FadeMirror.
                        Fade = word == "mirror" ? FadeMirror : word == "off" ? FadeOff : FadeReparent;
                        break;
                    // Unlike the other keys, an unparsable value falls back to 0, which turns the
                    // raycaster off.
                    case "raycaster": Raycaster = Int(value, 0) != 0; break;
                    case "fadedistance": FadeDistance = Float(value, FadeDistance); break;
                    case "fadecover": FadeCover = Float(value, FadeCover); break;
                    case "dpu": DynamicPixelsPerUnit = Float(value, DynamicPixelsPerUnit); break;
                }
            }
        }

        static int Int(string value, int fallback) {
            int parsed;
            // Invariant culture makes "-2" parse the same on every system locale.
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)
                ? parsed : fallback;
        }

        static float Float(string value, float fallback) {
            float parsed;
            // NumberStyles.Float accepts exponents, so "1.2e-3" reads as 0.0012, and invariant
            // culture keeps '.' as the decimal point.
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)
                ? parsed : fallback;
        }
    }
}
