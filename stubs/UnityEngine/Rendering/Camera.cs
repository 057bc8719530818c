// Stand-in for UnityEngine.Camera (Unity engine), non-loop part: lens, targets, stereo state and projection math.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }
    [System.Flags] public enum DepthTextureMode { DepthNormals = 2 }
    public enum RenderingPath { UsePlayerSettings = -1, Forward = 1 }
    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }

    public partial class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left = 0, Right = 1, Mono = 2 }
        public enum StereoscopicEye { Left = 0, Right = 1 }

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public bool allowHDR = true;
        public bool allowMSAA = true;
        public bool useOcclusionCulling = true;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public StereoTargetEyeMask stereoTargetEye = StereoTargetEyeMask.Both;
        public float stereoSeparation = 0.022f;

        float? _aspect;
        Matrix4x4? _projection;
        Matrix4x4? _worldToCamera;
        bool? _stereoEnabled;
        readonly Matrix4x4?[] _stereoView = new Matrix4x4?[2];
        readonly Matrix4x4?[] _stereoProjection = new Matrix4x4?[2];
        readonly Dictionary<CameraEvent, List<CommandBuffer>> _buffers = new Dictionary<CameraEvent, List<CommandBuffer>>();

        // The texture being rendered into; the frame loop or a test may set it, else the target texture.
        RenderTexture _activeTexture, _eyeTexture;
        public RenderTexture activeTexture
        {
            get
            {
                if (_activeTexture != null) return _activeTexture;
                if (targetTexture != null) return targetTexture;
                return stereoEnabled ? EyeTexture() : null;
            }
            // This setter belongs to the stub only, since Unity's Camera.activeTexture is
            // read-only.
            set => _activeTexture = value;
        }
        // A stereo camera drawing to the headset renders into the XR device's eye texture.
        RenderTexture EyeTexture()
        {
            var usage = UnityEngine.XR.XRSettings.stereoRenderingMode == UnityEngine.XR.XRSettings.StereoRenderingMode.MultiPass ? VRTextureUsage.OneEye : VRTextureUsage.TwoEyes;
            if (_eyeTexture == null || _eyeTexture.width != pixelWidth || _eyeTexture.height != pixelHeight || _eyeTexture.vrUsage != usage)
            {
                _eyeTexture = new RenderTexture(pixelWidth, pixelHeight, 24) { name = "XR eye texture", vrUsage = usage };
                _eyeTexture.Create();
            }
            return _eyeTexture;
        }

        // Stereo when XR is on and the camera draws to the headset; a test or the loop may set it outright.
        public bool stereoEnabled
        {
            get => _stereoEnabled ?? (UnityEngine.XR.XRSettings.enabled && stereoTargetEye != StereoTargetEyeMask.None && targetTexture == null);
            // This setter belongs to the stub only, since Unity's Camera.stereoEnabled has no
            // setter.
            set => _stereoEnabled = value;
        }
        public MonoOrStereoscopicEye stereoActiveEye { get; set; } = MonoOrStereoscopicEye.Mono;

        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public int pixelWidth => Mathf.Max(1, (int)(rect.width * TargetWidth));
        public int pixelHeight => Mathf.Max(1, (int)(rect.height * TargetHeight));

        public float aspect { get => _aspect ?? (float)pixelWidth / pixelHeight; set => _aspect = value; }

        public Matrix4x4 projectionMatrix { get => _projection ?? ComputeProjection(); set => _projection = value; }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (_worldToCamera.HasValue) return _worldToCamera.Value;
                Matrix4x4 flip = Matrix4x4.identity;
                flip.m22 = -1f;
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
            set => _worldToCamera = value;
        }
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        Matrix4x4 ComputeProjection()
        {
            Matrix4x4 m = new Matrix4x4();
            float n = nearClipPlane, f = farClipPlane;
            if (orthographic)
            {
                float h = orthographicSize, w = h * aspect;
                m.m00 = 1f / w; m.m11 = 1f / h; m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
            }
            else
            {
                float t = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                m.m00 = t / aspect; m.m11 = t; m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
            }
            return m;
        }

        // Stereo matrices: what was set, else the mono ones offset by half the separation per eye.
        public Matrix4x4 GetStereoViewMatrix(StereoscopicEye eye)
        {
            if (_stereoView[(int)eye].HasValue) return _stereoView[(int)eye].Value;
            float half = stereoSeparation * 0.5f * (eye == StereoscopicEye.Left ? 1f : -1f);
            Matrix4x4 shift = Matrix4x4.identity;
            shift.m03 = half;
            return shift * worldToCameraMatrix;
        }
        public Matrix4x4 GetStereoProjectionMatrix(StereoscopicEye eye) => _stereoProjection[(int)eye] ?? projectionMatrix;
        public void SetStereoProjectionMatrix(StereoscopicEye eye, Matrix4x4 matrix) => _stereoProjection[(int)eye] = matrix;

        // Camera space here is Unity's local space of the camera: x right, y up, z forward.
        Vector3 ToLocal(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * local;
        float HalfHeightAt(float z) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToLocal(position);
            float hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Abs(l.z);
            if (hh == 0f) hh = 1e-6f;
            float hw = hh * aspect;
            float sx = orthographic || l.z >= 0f ? 1f : -1f;
            return new Vector3(0.5f + 0.5f * sx * l.x / hw, 0.5f + 0.5f * sx * l.y / hh, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z), hw = hh * aspect;
            return ToWorld(new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z));
        }

        // Command buffers are kept per event; nothing executes them.
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            if (!_buffers.TryGetValue(evt, out var list)) _buffers[evt] = list = new List<CommandBuffer>();
            list.Add(buffer);
        }
        public CommandBuffer[] GetCommandBuffers(CameraEvent evt) => _buffers.TryGetValue(evt, out var list) ? list.ToArray() : new CommandBuffer[0];
    }
}
