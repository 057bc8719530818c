// Stand-in for FMODUnity (FMOD Studio 1.10 Unity integration): RuntimeManager, RuntimeUtils, [EventRef], StudioEventEmitter. Nothing is heard; state is kept.
using System;
using System.Collections.Generic;
using System.IO;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public struct PlayedOneShot
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        // Stand-in record for tests: every instance created and every one-shot played, in order.
        public static readonly List<EventInstance> Instances = new List<EventInstance>();
        public static readonly List<PlayedOneShot> PlayedOneShots = new List<PlayedOneShot>();

        static bool _banksLoaded;

        public static FMOD.Studio.System StudioSystem { get { LoadBanks(); return new FMOD.Studio.System(); } }

        // As FMOD loads its banks from StreamingAssets on first use, the stand-in loads its one placeholder bank there:
        // a text file, one event a line: path;length in ms[;user property=value...].
        static void LoadBanks()
        {
            if (_banksLoaded) return;
            _banksLoaded = true;
            string bank = Path.Combine(Application.streamingAssetsPath, "Master Bank.txt");
            if (!File.Exists(bank)) return;
            foreach (string line in File.ReadAllLines(bank))
            {
                string[] fields = line.Split(';');
                var properties = new USER_PROPERTY[fields.Length - 2];
                for (int i = 0; i < properties.Length; i++)
                {
                    string[] property = fields[i + 2].Split('=');
                    properties[i] = USER_PROPERTY.FromString(property[0], property[1]);
                }
                RegisterEvent(fields[0], int.Parse(fields[1]), properties);
            }
        }

        // Stand-in API: makes an event known (length in ms, 0 = plays until stopped; user properties).
        // Set Bus/Bank on the returned info to route it; events registered here are listed in the master bank.
        public static EventInfo RegisterEvent(string path, int lengthMs, params USER_PROPERTY[] userProperties)
        {
            var info = Info(path);
            info.LengthMs = lengthMs;
            info.Bank = FMOD.Studio.Registry.MasterBank;
            info.UserProperties.Clear();
            if (userProperties != null)
                info.UserProperties.AddRange(userProperties);
            return info;
        }

        // Stand-in API: forget every event, bus, instance and one-shot; the bank is loaded again on next use.
        public static void Reset()
        {
            FMOD.Studio.Registry.Clear();
            _banksLoaded = false;
            Instances.Clear();
            PlayedOneShots.Clear();
        }

        private static EventInfo Info(string path)
        {
            LoadBanks();
            if (!FMOD.Studio.Registry.Events.TryGetValue(path, out var info))
                FMOD.Studio.Registry.Events[path] = info = new EventInfo { Path = path };
            return info;
        }

        // Any non-empty path gives a working instance; an empty path gives an invalid handle.
        public static EventInstance CreateInstance(string path)
        {
            if (string.IsNullOrEmpty(path))
                return new EventInstance();
            new EventDescription(Info(path)).createInstance(out EventInstance instance);
            Instances.Add(instance);
            return instance;
        }

        public static void PlayOneShot(string path, Vector3 position = new Vector3())
        {
            PlayedOneShots.Add(new PlayedOneShot { Path = path });
            var instance = CreateInstance(path);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        public static Bus GetBus(string path)
        {
            StudioSystem.getBus(path, out Bus bus);
            return bus;
        }
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 vec)
        {
            return new VECTOR { x = vec.x, y = vec.y, z = vec.z };
        }

        public static ATTRIBUTES_3D To3DAttributes(this Vector3 pos)
        {
            return new ATTRIBUTES_3D
            {
                position = pos.ToFMODVector(),
                forward = new VECTOR { z = 1f },
                up = new VECTOR { y = 1f },
            };
        }

        public static ATTRIBUTES_3D To3DAttributes(this GameObject go)
        {
            return new ATTRIBUTES_3D
            {
                position = go.transform.position.ToFMODVector(),
                forward = go.transform.forward.ToFMODVector(),
                up = go.transform.up.ToFMODVector(),
            };
        }
    }

    public enum EmitterGameEvent
    {
        None,
        ObjectStart,
        ObjectDestroy,
        TriggerEnter,
        TriggerExit,
        ObjectEnable,
        ObjectDisable,
    }

    [Serializable]
    public class ParamRef
    {
        public string Name;
        public float Value;
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;
        public string CollisionTag = "";
        public bool AllowFadeout = true;
        public ParamRef[] Params = new ParamRef[0];

        protected EventInstance instance;

        public EventInstance EventInstance => instance;

        private void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent) Play();
            if (StopEvent == gameEvent) Stop();
        }

        private void Start() => HandleGameEvent(EmitterGameEvent.ObjectStart);
        private void OnEnable() => HandleGameEvent(EmitterGameEvent.ObjectEnable);
        private void OnDisable() => HandleGameEvent(EmitterGameEvent.ObjectDisable);
        private void OnDestroy() => HandleGameEvent(EmitterGameEvent.ObjectDestroy);

        private void OnTriggerEnter(Collider other)
        {
            if (string.IsNullOrEmpty(CollisionTag) || other.CompareTag(CollisionTag))
                HandleGameEvent(EmitterGameEvent.TriggerEnter);
        }

        private void OnTriggerExit(Collider other)
        {
            if (string.IsNullOrEmpty(CollisionTag) || other.CompareTag(CollisionTag))
                HandleGameEvent(EmitterGameEvent.TriggerExit);
        }

        private void Update()
        {
            if (instance.isValid())
                instance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }

        public void Play()
        {
            if (string.IsNullOrEmpty(Event))
                return;
            if (!instance.isValid())
                instance = RuntimeManager.CreateInstance(Event);
            foreach (var p in Params)
                if (p != null) instance.setParameterValue(p.Name, p.Value);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            instance.start();
        }

        public void Stop()
        {
            if (instance.isValid())
            {
                instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
                instance.release();
            }
            instance = new EventInstance();
        }

        public bool IsPlaying()
        {
            if (!instance.isValid())
                return false;
            instance.getPlaybackState(out PLAYBACK_STATE state);
            return state != PLAYBACK_STATE.STOPPED;
        }

        public void SetParameter(string name, float value)
        {
            ParamRef found = Array.Find(Params, p => p != null && p.Name == name);
            if (found == null)
            {
                Array.Resize(ref Params, Params.Length + 1);
                Params[Params.Length - 1] = found = new ParamRef { Name = name };
            }
            found.Value = value;
            if (instance.isValid())
                instance.setParameterValue(name, value);
        }
    }
}
