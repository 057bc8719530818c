// Stand-in for UnityEngine.Camera (Unity engine), loop part: camera registry, render callbacks and messages.
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull, onPreRender, onPostRender;
        public float depth;
        public static Camera current { get; private set; }
        RenderTexture _source;

        static Camera[] Enabled => EngineHost.components.OfType<Camera>().Where(c => EngineHost.Live(c) && c.enabledField).ToArray();
        public static Camera main => Enabled.Where(c => c.CompareTag("MainCamera")).OrderBy(c => c.depth).FirstOrDefault();
        public static Camera[] allCameras => Enabled;
        internal static void ResetStatics() { onPreCull = onPreRender = onPostRender = null; current = null; }

        /// <summary>
        /// Only raises the callbacks and messages of one pass; unlike Unity, nothing is drawn.
        /// </summary>
        public void Render() => RenderEye();

        internal void RenderLoop()
        {
            if (!EngineHost.Live(this)) return;
            // A multi-pass stereo camera renders once per eye; a single-pass one once for both, no eye active.
            if (stereoEnabled && XR.XRSettings.stereoRenderingMode == XR.XRSettings.StereoRenderingMode.MultiPass)
            {
                stereoActiveEye = MonoOrStereoscopicEye.Left; RenderEye();
                stereoActiveEye = MonoOrStereoscopicEye.Right; RenderEye();
                stereoActiveEye = MonoOrStereoscopicEye.Mono;
            }
            else RenderEye();
        }

        void RenderEye()
        {
            var prev = current;
            current = this;
            try
            {
                Raise(onPreCull);
                Message("OnPreCull");
                Raise(onPreRender);
                Message("OnPreRender");
                if (gameObject.components.Any(c => EngineHost.FindMethod(c.GetType(), "OnRenderImage", 2) != null))
                {
                    // The source texture is only created to the camera's size and never filled
                    // with a rendered image, unlike the one Unity passes to OnRenderImage.
                    if (_source == null || _source.width != pixelWidth || _source.height != pixelHeight) _source = new RenderTexture(pixelWidth, pixelHeight, 24);
                    foreach (var c in gameObject.components.ToArray())
                        if (EngineHost.Live(c)) EngineHost.SendArgs(c, "OnRenderImage", _source, targetTexture);
                }
                Message("OnPostRender");
                Raise(onPostRender);
            }
            finally { current = prev; }
        }

        void Raise(CameraCallback cb)
        {
            if (cb == null) return;
            foreach (CameraCallback d in cb.GetInvocationList())
                try { d(this); } catch (System.Exception e) { Debug.LogException(e); }
        }
        void Message(string m)
        {
            foreach (var c in gameObject.components.ToArray())
                if (EngineHost.Live(c)) EngineHost.Send(c, m);
        }
    }
}
