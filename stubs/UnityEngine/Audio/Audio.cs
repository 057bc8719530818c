// Stand-in for UnityEngine.AudioSource and UnityEngine.Audio.AudioMixer (Unity engine): playback state and levels kept; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        bool _playing, _paused;
        public bool isPlaying => _playing && !_paused;
        public void Play() { _playing = true; _paused = false; }
        public void Stop() { _playing = false; _paused = false; }
        public void Pause() { if (_playing) _paused = true; }
        public void UnPause() => _paused = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { _parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
        public bool ClearFloat(string name) => _parameters.Remove(name);
    }
}
