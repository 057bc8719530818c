// Stand-in for UnityEngine.QualitySettings, Screen, Display, Cursor and SystemInfo (Unity engine): settings kept as state of a 1920x1080 desktop.
using System;

namespace UnityEngine
{
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ShadowResolution { Low = 0, High = 2 }
    public enum ShadowmaskMode { Shadowmask = 0, DistanceShadowmask = 1 }
    public enum FullScreenMode { FullScreenWindow = 1, Windowed = 3 }
    public enum CursorLockMode { None = 0, Locked = 1 }

    public static class QualitySettings
    {
        internal static void ResetState()
        {
            vSyncCount = 1; shadows = ShadowQuality.All; shadowResolution = ShadowResolution.High;
        }

        public static int vSyncCount = 1;
        public static ShadowQuality shadows = ShadowQuality.All;
        public static ShadowResolution shadowResolution = ShadowResolution.High;
        public static ShadowmaskMode shadowmaskMode = ShadowmaskMode.DistanceShadowmask;
        public static float shadowDistance = 150f;
        public static int pixelLightCount = 4;
        public static int maxQueuedFrames = 2;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static int s_width = 1920, s_height = 1080;
        static FullScreenMode s_mode = FullScreenMode.FullScreenWindow;
        static Resolution s_current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        /// <summary>
        /// These six modes are a fixed list here; Unity reports the modes the monitor actually
        /// supports.
        /// </summary>
        static readonly Resolution[] s_resolutions =
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1366, height = 768, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        internal static void ResetState()
        {
            s_width = 1920; s_height = 1080; s_mode = FullScreenMode.FullScreenWindow;
            s_current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        }

        public static int width => s_width;
        public static int height => s_height;
        public static Resolution[] resolutions => (Resolution[])s_resolutions.Clone();
        // The display's mode: the chosen size in full screen, the desktop's otherwise.
        public static Resolution currentResolution => s_current;
        public static bool fullScreen { get => s_mode != FullScreenMode.Windowed; set => SetResolution(s_width, s_height, value); }

        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, 0);
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode) => SetResolution(width, height, fullscreenMode, 0);
        /// <summary>
        /// The new size shows in Screen.width and height at once here; Unity applies a resolution
        /// switch only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            s_width = Math.Max(1, width);
            s_height = Math.Max(1, height);
            s_mode = fullscreenMode;
            int rate = preferredRefreshRate > 0 ? preferredRefreshRate : 60;
            s_current = fullscreenMode == FullScreenMode.Windowed
                ? new Resolution { width = Display.main.systemWidth, height = Display.main.systemHeight, refreshRate = rate }
                : new Resolution { width = s_width, height = s_height, refreshRate = rate };
        }
    }

    public class Display
    {
        public static Display[] displays = { new Display() };
        public static Display main => displays[0];
        /// <summary>
        /// These are fixed at 1920x1080 rather than the monitor's native size as in Unity.
        /// </summary>
        public int systemWidth => 1920;
        public int systemHeight => 1080;
        public int renderingWidth => Screen.width;
        public int renderingHeight => Screen.height;
    }

    public static class Cursor
    {
        internal static void ResetState() { visible = true; lockState = CursorLockMode.None; }
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    // The machine the stand-in runs on; the graphics device is the stand-in's own.
    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// This gives the architecture name, such as X64, where Unity gives the processor model.
        /// </summary>
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        /// <summary>
        /// This is the memory the .NET garbage collector may use, in megabytes, which can be below
        /// the physical memory Unity reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string graphicsDeviceName => "Null Device";
        public static int graphicsMemorySize => 0;
    }
}

namespace UnityEngine.Rendering
{
    // For the host and tests: puts the render, screen and settings stand-ins back to a fresh start.
    public static class RenderingStandIn
    {
        public static void Reset()
        {
            QualitySettings.ResetState(); Screen.ResetState(); Cursor.ResetState();
            RenderTexture.ResetState(); Graphics.ResetState(); GL.ResetState(); Shader.ResetState();
            UnityEngine.Analytics.AnalyticsEvent.Sent.Clear();
        }
    }
}
