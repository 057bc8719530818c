/*
 * Overrides a camera's post-process antialiasing while an XR headset is presenting, using settings
 * from a text file beside the game. Tick is the entry point. It first runs Poll, which checks the
 * file's write time at most once a second; when the time changes, Poll parses the file into s_mode
 * and s_quality and bumps s_version. Tick then compares the wanted state with the last applied one
 * and changes the PostProcessLayer only when they differ. It restores the layer's own settings
 * whenever no headset is presenting or the mode is off.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.XR;

namespace StereoFix
{
    // Overrides the camera's post-process antialiasing while a headset is presenting, as set in a
    // text file beside the game, which is re-read whenever it changes.
    public static class AaFix
    {
        private const string FileName = "StereoFix.aa.txt";

        /// <summary>
        /// Starts as off until a file sets aa. It returns to off when the file is deleted, since
        /// Poll then parses nothing.
        /// </summary>
        private static string s_mode = "off";
        private static SubpixelMorphologicalAntialiasing.Quality s_quality = SubpixelMorphologicalAntialiasing.Quality.High;
        private static PostProcessLayer s_layer;
        /// <summary>
        /// The layer's own settings, captured when Tick first meets this layer and put back
        /// whenever the override does not apply.
        /// </summary>
        private static PostProcessLayer.Antialiasing s_authoredMode;
        private static SubpixelMorphologicalAntialiasing.Quality s_authoredQuality;
        /// <summary>
        /// Last applied state: -1 means nothing has been applied to the current layer yet, and -2
        /// means the authored settings were restored because nothing was presenting. Any other
        /// value is the s_version that was applied; s_version starts at 0 and only grows, so it
        /// never equals either sentinel.
        /// </summary>
        private static int s_applied = -1;
        private static int s_version;
        /// <summary>
        /// Write time at the last successful read, where MinValue stands for no file. A file
        /// missing at startup therefore matches it and leaves the defaults and s_version alone.
        /// </summary>
        private static System.DateTime s_stamp = System.DateTime.MinValue;
        private static float s_nextPoll = float.NegativeInfinity;
        private static bool s_warnedReprojection;
        private static string s_path;

        public static void Tick(Transform camera)
        {
            Poll();
            if (camera == null)
            {
                return;
            }

            PostProcessLayer layer = camera.GetComponent<PostProcessLayer>();
            // A different or newly added layer forces a reapply by resetting s_applied. Its
            // settings are recorded before anything overrides them.
            if (layer != s_layer)
            {
                s_layer = layer;
                s_applied = -1;
                if (layer != null)
                {
                    s_authoredMode = layer.antialiasingMode;
                    s_authoredQuality = layer.subpixelMorphologicalAntialiasing.quality;
                }
            }
            if (s_layer == null)
            {
                return;
            }

            bool presenting = XRSettings.enabled && XRSettings.isDeviceActive;
            // Example: with s_version 4 and s_applied 3 after a file edit, wanted is 4 and the
            // layer is reapplied once. When the headset stops presenting, wanted becomes -2 and
            // the authored settings return once.
            int wanted = presenting ? s_version : -2;
            if (wanted == s_applied)
            {
                return;
            }
            s_applied = wanted;

            if (!presenting || s_mode == "off")
            {
                // Without a headset, or with the override off, the layer gets back the settings it came with.
                s_layer.antialiasingMode = s_authoredMode;
                s_layer.subpixelMorphologicalAntialiasing.quality = s_authoredQuality;
                return;
            }
            switch (s_mode)
            {
                case "smaa":
                    s_layer.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
                    s_layer.subpixelMorphologicalAntialiasing.quality = s_quality;
                    break;
                case "fxaa":
                    s_layer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
                    break;
                case "taa":
                    s_layer.antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
                    break;
            }
            Debug.Log("[StereoFix] aa: PostProcessLayer antialiasing " + s_layer.antialiasingMode
                + (s_mode == "smaa" ? " (" + s_quality + ")" : string.Empty)
                + ", layer enabled=" + s_layer.enabled);
            // The camera may also carry the game's own TemporalReprojection AA; say so once when it is on too.
            Behaviour reprojection = camera.GetComponent("TemporalReprojection") as Behaviour;
            if (reprojection != null && reprojection.enabled && !s_warnedReprojection)
            {
                s_warnedReprojection = true;
                Debug.Log("[StereoFix] aa: the game's own AA (TemporalReprojection) is also on; turn it off in the menu");
            }
        }

        private static void Poll()
        {
            if (Time.realtimeSinceStartup < s_nextPoll)
            {
                return;
            }
            s_nextPoll = Time.realtimeSinceStartup + 1f;
            try
            {
                if (s_path == null)
                {
                    // The game's folder, the parent of the data folder, resolved once and kept.
                    s_path = System.IO.Path.Combine(
                        System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.dataPath, "..")), FileName);
                }
                System.DateTime stamp = System.IO.File.Exists(s_path) ? System.IO.File.GetLastWriteTimeUtc(s_path) : System.DateTime.MinValue;
                // An unchanged write time, including still no file, skips the read entirely.
                if (stamp == s_stamp)
                {
                    return;
                }

                string mode = "off";
                SubpixelMorphologicalAntialiasing.Quality quality = SubpixelMorphologicalAntialiasing.Quality.High;
                if (stamp != System.DateTime.MinValue)
                {
                    // Lines are key=value, with text after # ignored and case ignored, and later
                    // lines win. For example "AA = SMAA  # sharper" sets mode smaa. An unknown aa
                    // value such as "msaa" is ignored and keeps the previous value.
                    foreach (string raw in System.IO.File.ReadAllLines(s_path))
                    {
                        string line = raw;
                        int hash = line.IndexOf('#');
                        if (hash >= 0)
                        {
                            line = line.Substring(0, hash);
                        }
                        int eq = line.IndexOf('=');
                        // Skips lines with no '=' and lines starting with '=', which would give an
                        // empty key.
                        if (eq <= 0)
                        {
                            continue;
                        }
                        string key = line.Substring(0, eq).Trim().ToLowerInvariant();
                        string value = line.Substring(eq + 1).Trim().ToLowerInvariant();
                        if (key == "aa" && (value == "smaa" || value == "fxaa" || value == "taa" || value == "off"))
                        {
                            mode = value;
                        }
                        else if (key == "smaa")
                        {
                            // Any smaa value other than low or medium, including an empty one,
                            // means High.
                            quality = value == "low"
                                ? SubpixelMorphologicalAntialiasing.Quality.Low
                                : value == "medium"
                                    ? SubpixelMorphologicalAntialiasing.Quality.Medium
                                    : SubpixelMorphologicalAntialiasing.Quality.High;
                        }
                    }
                }
                // Committed only after the whole file is parsed. An IOException during the read
                // keeps the old settings and stamp, so the read is retried on the next poll a
                // second later.
                s_stamp = stamp;
                s_mode = mode;
                s_quality = quality;
                ++s_version;
            }
            catch (System.IO.IOException error)
            {
                Debug.Log("[StereoFix] aa: config unreadable (" + error.Message + ")");
            }
        }
    }
}
