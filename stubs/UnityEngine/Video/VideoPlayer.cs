// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): play/pause state and settings kept; no video is decoded.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public string url = "";
        public RenderTexture targetTexture;
        public Camera targetCamera;
        public bool isLooping;
        public bool playOnAwake = true;
        public float playbackSpeed = 1f;
        public double time;
        bool _playing, _paused, _prepared;

        public bool isPlaying => _playing && !_paused;
        public bool isPaused => _paused;
        public bool isPrepared => _prepared;
        public void Prepare() => _prepared = true;
        public void Play() { _prepared = true; _playing = true; _paused = false; }
        public void Pause() { if (_playing) _paused = true; }
        public void Stop() { _playing = false; _paused = false; time = 0; }
    }
}
