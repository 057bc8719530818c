using UnityEngine;
using UnityEngine.XR;

namespace StereoFix
{
    // Writes frames of what each eye's camera rendered to PNG files, so the two can be compared on
    // disk. Off without the flag file.
    public static class Capture
    {
        private const string FlagFileName = "StereoFix.capture.txt";
        private const string OutputDirName = "StereoFixCaptures";

        // 0 = flag file not read yet, 1 = armed, 2 = disabled.
        private static int s_state;
        private static string s_dir;
        private static float s_warmup = 20f;
        /// <summary>
        /// -1 means the flag file gave no mode, and Mode returns its fallback.
        /// </summary>
        private static int s_mode = -1;
        private static int s_shots = 1;
        private static float s_interval = 3f;
        private static float s_nextTime = float.NaN;
        private static int s_shotIndex;
        private static bool s_done;
        /// <summary>
        /// -1 while waiting for the next shot; otherwise the frame number of the shot in progress.
        /// </summary>
        private static int s_frame = -1;

        // The stereo rendering mode from the flag file while capture is armed, otherwise the fallback.
        public static int Mode(int fallback)
        {
            if (s_state == 0)
            {
                Initialise();
            }
            return s_state != 1 || s_mode < 0 ? fallback : s_mode;
        }

        // True during the frame a shot is being taken.
        public static bool Sweeping()
        {
            return s_state == 1 && !s_done && s_frame >= 0 && s_frame == Time.frameCount;
        }

        public static void Shot(RenderTexture texture, string tag)
        {
            // Checked first so a finished capture returns before any other work.
            if (s_done)
            {
                return;
            }
            if (s_state == 0)
            {
                Initialise();
            }
            if (s_state != 1)
            {
                return;
            }
            // Camera.current is null outside a camera's render, which makes calls from elsewhere
            // return here.
            Camera camera = Camera.current;
            if (camera == null || !camera.stereoEnabled || texture == null)
            {
                return;
            }
            if (s_frame < 0)
            {
                // Compared with time since startup, so the warm-up counts from launch. With
                // warm-up 20, nothing is taken in the first 20 s.
                if (Time.realtimeSinceStartup < s_nextTime)
                {
                    return;
                }
                // A multi-pass camera renders once per eye; a shot starts on the left eye so both
                // eyes land in the same frame.
                if (XRSettings.stereoRenderingMode == XRSettings.StereoRenderingMode.MultiPass
                    && camera.stereoActiveEye != Camera.MonoOrStereoscopicEye.Left)
                {
                    return;
                }
                // Every further call in this same frame writes a file too, one per eye or tag.
                s_frame = Time.frameCount;
            }
            else if (Time.frameCount != s_frame)
            {
                // The first call in a later frame closes the shot. With 3 shots the indices run 0,
                // 1, 2, and capture stops after the third.
                ++s_shotIndex;
                if (s_shotIndex >= s_shots)
                {
                    s_done = true;
                    Debug.Log("[StereoFix] Capture: done, " + s_shots + " frame(s)");
                    return;
                }
                // Waits for the interval before the next shot.
                s_frame = -1;
                // The interval starts in the frame after a shot ends, not at its start.
                s_nextTime = Time.realtimeSinceStartup + s_interval;
                return;
            }
            // Single-pass and instanced rendering put both eyes in one texture, hence "both".
            string eye = XRSettings.stereoRenderingMode != XRSettings.StereoRenderingMode.MultiPass
                ? "both"
                : camera.stereoActiveEye == Camera.MonoOrStereoscopicEye.Right
                    ? "right"
                    : camera.stereoActiveEye == Camera.MonoOrStereoscopicEye.Left ? "left" : "mono";
            // The prefix only appears with more than one shot, e.g. "s1_left_post_Main_Camera".
            string shot = s_shots > 1 ? "s" + s_shotIndex + "_" : string.Empty;
            Write(texture, shot + eye + "_" + tag);
        }

        // Catches stereo cameras that render without a target texture of their own, once they are done.
        private static void OnAnyPostRender(Camera camera)
        {
            if (camera == null || !camera.stereoEnabled || camera.targetTexture != null)
            {
                return;
            }
            // A camera with no active texture of its own falls back to whatever target is bound.
            Shot(camera.activeTexture != null ? camera.activeTexture : RenderTexture.active,
                "post_" + camera.name.Replace(' ', '_'));
        }

        private static void Initialise()
        {
            // Marked disabled first, so a missing flag file or a failed read leaves capture off
            // and Initialise never runs again.
            s_state = 2;
            try
            {
                string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.dataPath, ".."));
                string flag = System.IO.Path.Combine(root, FlagFileName);
                if (!System.IO.File.Exists(flag))
                {
                    return;
                }
                // The flag file carries the settings, one per line: warm-up seconds, the stereo
                // rendering mode, how many frames to take, and the seconds between them.
                string[] lines = System.IO.File.ReadAllLines(flag);
                float warmup;
                // Invariant culture makes "2.5" parse the same in every locale. A negative or
                // unparsable value keeps the default. Example file: "20", "1", "3", "2.5".
                if (lines.Length > 0 && float.TryParse(lines[0].Trim(), System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out warmup) && warmup >= 0)
                {
                    s_warmup = warmup;
                }
                int mode;
                if (lines.Length > 1 && int.TryParse(lines[1].Trim(), out mode))
                {
                    s_mode = mode;
                }
                int shots;
                // Zero or negative counts keep the single shot.
                if (lines.Length > 2 && int.TryParse(lines[2].Trim(), out shots) && shots > 0)
                {
                    s_shots = shots;
                }
                float interval;
                if (lines.Length > 3 && float.TryParse(lines[3].Trim(), System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out interval) && interval >= 0)
                {
                    s_interval = interval;
                }
                // The first shot is due once real time reaches the warm-up.
                s_nextTime = s_warmup;
                s_dir = System.IO.Path.Combine(root, OutputDirName);
                System.IO.Directory.CreateDirectory(s_dir);
                s_state = 1;
                // Subscribed once only, since Initialise runs once.
                Camera.onPostRender += OnAnyPostRender;
                Debug.Log("[StereoFix] Capture: armed for t+" + s_warmup + "s -> " + s_dir);
            }
            catch (System.IO.IOException error)
            {
                Debug.Log("[StereoFix] Capture: disabled (" + error.Message + ")");
            }
        }

        // Unity cannot write a RenderTexture out itself, so the readable pixels are copied across
        // first. RenderTexture.active is restored afterwards because this runs mid-render.
        private static void Write(RenderTexture texture, string name)
        {
            RenderTexture previous = RenderTexture.active;
            Texture2D readable = null;
            try
            {
                int width = texture.width;
                int height = texture.height;
                RenderTexture.active = texture;
                // RGB24 drops alpha. ReadPixels reads from RenderTexture.active, which is why the
                // target is bound first.
                readable = new Texture2D(width, height, TextureFormat.RGB24, false);
                readable.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
                readable.Apply();
                RenderTexture.active = previous;
                // For example "left_post_Main_Camera_2016x2240.png"; a later write with the same
                // name replaces the file.
                string path = System.IO.Path.Combine(s_dir, name + "_" + width + "x" + height + ".png");
                System.IO.File.WriteAllBytes(path, ImageConversion.EncodeToPNG(readable));
                Debug.Log("[StereoFix] Capture: wrote " + System.IO.Path.GetFileName(path)
                    + " (vrUsage " + texture.vrUsage + ", aa " + texture.antiAliasing + ")");
            }
            catch (System.IO.IOException error)
            {
                Debug.Log("[StereoFix] Capture: write failed (" + error.Message + ")");
            }
            finally
            {
                // Restored again for when an exception skipped the restore after reading.
                RenderTexture.active = previous;
                if (readable != null)
                {
                    // A Texture2D holds native memory the garbage collector does not free, so each
                    // shot destroys its own.
                    Object.DestroyImmediate(readable);
                }
            }
        }
    }
}
