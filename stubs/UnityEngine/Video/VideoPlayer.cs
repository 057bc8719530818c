// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): the calls are accepted; no video is decoded.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public void Play() { }
        public void Pause() { }
    }
}
