// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): play/pause state and settings kept; no video is decoded.
namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public sealed class VideoClip : Object
    {
        public double length;
        public ulong frameCount;
        public double frameRate = 30;
    }

    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public string url = "";
        public VideoSource source = VideoSource.VideoClip;
        public VideoRenderMode renderMode = VideoRenderMode.CameraFarPlane;
        public RenderTexture targetTexture;
        public Camera targetCamera;
        public bool isLooping;
        public bool playOnAwake = true;
        public bool waitForFirstFrame = true;
        public float playbackSpeed = 1f;
        public double time;
        public long frame = -1;
        bool _playing, _paused, _prepared;

        public bool isPlaying => _playing && !_paused;
        public bool isPaused => _paused;
        public bool isPrepared => _prepared;
        public void Prepare() => _prepared = true;
        public void Play() { _prepared = true; _playing = true; _paused = false; }
        public void Pause() { _paused = true; }
        public void Stop() { _playing = false; _paused = false; time = 0; frame = -1; }
    }
}
