// Stand-in for UnityEngine.AudioSource/AudioListener/AudioClip and UnityEngine.Audio.AudioMixer (Unity engine): playback state and levels kept; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public int samples;
        public int channels = 2;
        public int frequency = 44100;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float time;
        public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup;
        bool _playing, _paused;
        public bool isPlaying => _playing && !_paused;
        public void Play() { _playing = true; _paused = false; time = 0f; }
        public void Stop() { _playing = false; _paused = false; time = 0f; }
        public void Pause() { if (_playing) _paused = true; }
        public void UnPause() => _paused = false;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        private void Awake() { if (playOnAwake && clip != null) Play(); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup;
        public bool SetFloat(string name, float value) { _parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
        public bool ClearFloat(string name) => _parameters.Remove(name);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
    }
}
