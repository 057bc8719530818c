// Stand-in for UnityEngine.ParticleSystem (Unity engine): play/stop state and the emission setting kept; no particles simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool _playing, _emissionEnabled = true, _playOnAwake = true;

        public bool isPlaying => _playing;
        public bool isStopped => !_playing;

        private void Awake() { if (_playOnAwake) _playing = true; }

        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p._playing = true; }
        /// <summary>
        /// Stops instantly; Unity's isStopped waits until live particles die.
        /// </summary>
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p._playing = false; }

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get => _ps._emissionEnabled; set => _ps._emissionEnabled = value; }
        }
    }
}
