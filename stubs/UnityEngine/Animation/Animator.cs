// Stand-in for UnityEngine.Animator (Unity engine): keeps parameters and the current state; no clips, so an entered state ends on the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        const string BaseLayer = "Base Layer.";

        [System.Serializable]
        sealed class Param
        {
            public float f;
            public int i;
            public bool b;
        }

        static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        readonly Dictionary<int, Param> _params = new Dictionary<int, Param>();
        readonly List<StateMachineBehaviour> _behaviours = new List<StateMachineBehaviour>();
        readonly List<int> _triggerQueue = new List<int>();

        AnimatorStateInfo _state;       // default (entry) state: name "", never ends
        bool _inEnteredState;
        string _pendingPlay;
        int _pendingPlayHash;
        bool _hasPendingPlay;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        // ---------- hashing ----------
        public static int StringToHash(string name)
        {
            if (name == null) name = "";
            uint crc = 0xFFFFFFFFu;
            foreach (char ch in name)
            {
                crc ^= (byte)ch;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            int h = (int)~crc;
            // Each hashed name is remembered so that Play by hash and triggers can be turned back
            // into a state name; Unity keeps no such table.
            lock (_names) _names[h] = name;
            return h;
        }

        static string NameOf(int hash)
        {
            string n;
            lock (_names) return _names.TryGetValue(hash, out n) ? n : null;
        }

        // ---------- parameters ----------
        Param Get(int hash, bool create)
        {
            Param p;
            if (_params.TryGetValue(hash, out p)) return p;
            if (!create) return null;
            p = new Param();
            _params[hash] = p;
            return p;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Param p = Get(id, true); p.b = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { Param p = Get(id, false); return p != null && p.b; }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Param p = Get(id, true); p.f = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { Param p = Get(id, false); return p != null ? p.f : 0f; }

        public void SetInteger(int id, int value) { Param p = Get(id, true); p.i = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { Param p = Get(id, false); return p != null ? p.i : 0; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id)
        {
            Param p = Get(id, true);
            p.b = true;
            if (!_triggerQueue.Contains(id)) _triggerQueue.Add(id);
        }

        // ---------- states ----------
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // layer and normalizedTime are ignored here: the state is entered from its start on
            // the next Update.
            _pendingPlay = stateName; _pendingPlayHash = 0; _hasPendingPlay = true;
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _pendingPlay = NameOf(stateNameHash); _pendingPlayHash = stateNameHash; _hasPendingPlay = true;
        }

        /// <summary>
        /// layerIndex is ignored: one current state is kept for all layers, where Unity keeps one
        /// per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return _state; }

        static AnimatorStateInfo MakeState(string name, int hashIfUnnamed)
        {
            if (name == null)
                return new AnimatorStateInfo { shortNameHash = hashIfUnnamed, fullPathHash = hashIfUnnamed };
            if (name.StartsWith(BaseLayer)) name = name.Substring(BaseLayer.Length);
            return new AnimatorStateInfo { shortNameHash = StringToHash(name), fullPathHash = StringToHash(BaseLayer + name) };
        }

        // ---------- behaviours ----------
        // The host attaches the StateMachineBehaviours a controller would carry.
        public void AddBehaviour(StateMachineBehaviour behaviour)
        {
            if (behaviour != null && !_behaviours.Contains(behaviour)) _behaviours.Add(behaviour);
        }

        // ---------- advancing (message from the frame loop) ----------
        void Update()
        {
            Advance(Time.deltaTime);
        }

        void Advance(float deltaTime)
        {
            if (speed == 0f) return;
            if (_inEnteredState)
            {
                AnimatorStateInfo ended = _state;
                _state = new AnimatorStateInfo();
                _inEnteredState = false;
                foreach (StateMachineBehaviour b in _behaviours.ToArray())
                    if (b != null) b.OnStateExit(this, ended, 0);
            }
            if (_hasPendingPlay)
            {
                _hasPendingPlay = false;
                // Hash 0 / "" is the entry state: nothing to enter.
                if (!string.IsNullOrEmpty(_pendingPlay) || (_pendingPlay == null && _pendingPlayHash != 0))
                    Enter(MakeState(_pendingPlay, _pendingPlayHash));
                _pendingPlay = null; _pendingPlayHash = 0;
            }
            else if (_triggerQueue.Count > 0)
            {
                // Unlike Unity, where a trigger fires the controller's transitions, each queued
                // trigger here enters a state named like the trigger, one per frame, and is then
                // cleared.
                int id = _triggerQueue[0];
                _triggerQueue.RemoveAt(0);
                Param p = Get(id, false);
                if (p != null) p.b = false;
                Enter(MakeState(NameOf(id), id));
            }
        }

        void Enter(AnimatorStateInfo state)
        {
            _state = state;
            _inEnteredState = true;
            foreach (StateMachineBehaviour b in _behaviours.ToArray())
                if (b != null) b.OnStateEnter(this, state, 0);
        }
    }
}
