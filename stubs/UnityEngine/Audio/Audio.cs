// Stand-in for UnityEngine.AudioSource and UnityEngine.Audio.AudioMixer (Unity engine): the volume is kept; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Not clamped to 0..1 here, unlike Unity.
        /// </summary>
        public float volume = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
