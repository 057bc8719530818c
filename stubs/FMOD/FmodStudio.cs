// Stand-in for FMOD.Studio (FMOD Studio 1.10 C# wrapper): event instances, descriptions, parameters, buses, banks. Nothing is heard; state is kept.
using System.Collections.Generic;

namespace FMOD.Studio
{
    /// <summary>
    /// Real FMOD also has STARTING, STOPPING and SUSTAINING; this stub only ever reports PLAYING or
    /// STOPPED.
    /// </summary>
    public enum PLAYBACK_STATE { PLAYING, STOPPED }

    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    /// <summary>
    /// Only the string kind exists here; real FMOD also has integer, boolean and float user
    /// properties.
    /// </summary>
    public enum USER_PROPERTY_TYPE { STRING }

    public struct USER_PROPERTY
    {
        public string name;
        public USER_PROPERTY_TYPE type;
        private string _string;

        public string stringValue() { return _string; }

        // Stand-in helpers for tests and hosts.
        public static USER_PROPERTY FromString(string name, string value) => new USER_PROPERTY { name = name, type = USER_PROPERTY_TYPE.STRING, _string = value };
    }

    // What the stand-in knows of one event: its path, length (0 = plays until stopped), bus, bank and user properties.
    public sealed class EventInfo
    {
        public string Path;
        public int LengthMs;
        public string Bus;
        public string Bank;
        public List<USER_PROPERTY> UserProperties = new List<USER_PROPERTY>();
    }

    internal sealed class InstanceData
    {
        public EventInfo Info;
        public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;
        public bool Paused;
        public bool Released;
        public bool Destroyed;
        public float PositionMs;
        public float LastSample;
        public float EndedAt = -1f;
        public int StartCount;
        public int StopCount;
        public STOP_MODE LastStopMode;
        public ATTRIBUTES_3D Attributes;
        public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();

        public static float Now() => UnityEngine.Time.unscaledTime;

        // Advances the timeline to now; an event with a length stops once its position (in whole ms, as read) has passed
        // its end, the position left where the time took it. A released instance goes once stopped, but the frame its end came in still reads it.
        public void Sample()
        {
            float now = Now();
            if (!Destroyed && State == PLAYBACK_STATE.PLAYING && !Paused && !Registry.BusPaused(Info.Bus))
            {
                PositionMs += (now - LastSample) * 1000f;
                if (Info.LengthMs > 0 && (int)PositionMs > Info.LengthMs)
                {
                    State = PLAYBACK_STATE.STOPPED;
                    EndedAt = now;
                }
            }
            LastSample = now;
            if (Released && State == PLAYBACK_STATE.STOPPED && now > EndedAt)
                Destroyed = true;
        }

        public bool Alive()
        {
            Sample();
            return !Destroyed;
        }
    }

    internal sealed class BusData
    {
        public string Path;
        public float Volume = 1f;
        public bool Paused;
    }

    internal static class Registry
    {
        public const string MasterBank = "bank:/Master Bank";
        public static readonly Dictionary<string, EventInfo> Events = new Dictionary<string, EventInfo>();
        public static readonly List<string> Banks = new List<string> { MasterBank };
        public static readonly Dictionary<string, BusData> Buses = new Dictionary<string, BusData>();
        public static readonly List<InstanceData> Live = new List<InstanceData>();

        public static bool OnBus(string busPath, string eventBus)
        {
            if (busPath == "bus:/" || busPath == "bus:")
                return true;
            return eventBus != null && (eventBus == busPath || eventBus.StartsWith(busPath.TrimEnd('/') + "/"));
        }

        public static bool BusPaused(string eventBus)
        {
            foreach (var bus in Buses.Values)
                if (bus.Paused && OnBus(bus.Path, eventBus))
                    return true;
            return false;
        }

        public static void SampleAll()
        {
            for (int i = Live.Count - 1; i >= 0; i--)
                if (!Live[i].Alive())
                    Live.RemoveAt(i);
        }

        public static void Clear()
        {
            Events.Clear();
            Banks.Clear();
            Banks.Add(MasterBank);
            Buses.Clear();
            Live.Clear();
        }
    }

    public struct EventInstance
    {
        internal InstanceData data;

        internal EventInstance(InstanceData d) { data = d; }

        private bool Ok() => data != null && data.Alive();

        public bool isValid() => Ok();

        public RESULT start()
        {
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            // PLAYING is set at once here; real FMOD reports STARTING until the next system
            // update.
            data.State = PLAYBACK_STATE.PLAYING;
            data.PositionMs = 0f;
            data.LastSample = InstanceData.Now();
            data.StartCount++;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            // Stops at once whatever the mode, only recording it; in real FMOD, ALLOWFADEOUT
            // passes through STOPPING while fades and release play out.
            data.State = PLAYBACK_STATE.STOPPED;
            data.StopCount++;
            data.LastStopMode = mode;
            data.Sample();
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            data.Released = true;
            data.Sample();
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = PLAYBACK_STATE.STOPPED;
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            state = data.State;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            data.Paused = paused;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            data.Attributes = attributes;
            return RESULT.OK;
        }

        public RESULT get3DAttributes(out ATTRIBUTES_3D attributes)
        {
            attributes = default;
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            attributes = data.Attributes;
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            // Any name is stored; real FMOD returns ERR_EVENT_NOTFOUND for a parameter the event
            // does not define.
            data.Parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterValue(string name, out float value)
        {
            value = 0f;
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            // An unknown name gives 0 and OK here, whereas real FMOD returns ERR_EVENT_NOTFOUND.
            data.Parameters.TryGetValue(name, out value);
            return RESULT.OK;
        }

        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            instance = default;
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            // Any name gives a usable handle here; real FMOD returns ERR_EVENT_NOTFOUND for an
            // undefined parameter.
            instance = new ParameterInstance(data, name);
            return RESULT.OK;
        }

        public RESULT setTimelinePosition(int position)
        {
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            data.PositionMs = position < 0 ? 0 : position;
            return RESULT.OK;
        }

        public RESULT getTimelinePosition(out int position)
        {
            position = 0;
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            position = (int)data.PositionMs;
            return RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = default;
            if (!Ok()) return RESULT.ERR_INVALID_HANDLE;
            description = new EventDescription(data.Info);
            return RESULT.OK;
        }

        // Stand-in inspection for tests (read without advancing FMOD's validity rules).
        public string Path => data?.Info.Path;
        public int StartCount => data == null ? 0 : data.StartCount;
        public int StopCount => data == null ? 0 : data.StopCount;
        public STOP_MODE LastStopMode => data == null ? STOP_MODE.ALLOWFADEOUT : data.LastStopMode;
    }

    public struct EventDescription
    {
        internal EventInfo info;

        internal EventDescription(EventInfo i) { info = i; }

        public RESULT getPath(out string path)
        {
            path = info?.Path;
            return info == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getLength(out int length)
        {
            length = info == null ? 0 : info.LengthMs;
            return info == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getUserPropertyCount(out int count)
        {
            count = info == null ? 0 : info.UserProperties.Count;
            return info == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getUserPropertyByIndex(int index, out USER_PROPERTY property)
        {
            property = default;
            if (info == null) return RESULT.ERR_INVALID_HANDLE;
            if (index < 0 || index >= info.UserProperties.Count) return RESULT.ERR_INVALID_PARAM;
            property = info.UserProperties[index];
            return RESULT.OK;
        }

        public RESULT createInstance(out EventInstance instance)
        {
            instance = default;
            if (info == null) return RESULT.ERR_INVALID_HANDLE;
            var d = new InstanceData { Info = info, LastSample = InstanceData.Now() };
            Registry.Live.Add(d);
            instance = new EventInstance(d);
            return RESULT.OK;
        }
    }

    public struct ParameterInstance
    {
        private InstanceData _data;
        private string _name;

        internal ParameterInstance(InstanceData data, string name) { _data = data; _name = name; }

        public bool isValid() => _data != null && _data.Alive();

        public RESULT setValue(float value)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _data.Parameters[_name] = value;
            return RESULT.OK;
        }
    }

    public struct Bus
    {
        internal BusData data;

        internal Bus(BusData d) { data = d; }

        public RESULT setVolume(float volume)
        {
            if (data == null) return RESULT.ERR_INVALID_HANDLE;
            data.Volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = data == null ? 0f : data.Volume;
            return data == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (data == null) return RESULT.ERR_INVALID_HANDLE;
            Registry.SampleAll();
            data.Paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            paused = data != null && data.Paused;
            return data == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        // Stops every live instance whose event is routed to this bus or below it.
        public RESULT stopAllEvents(STOP_MODE mode)
        {
            if (data == null) return RESULT.ERR_INVALID_HANDLE;
            Registry.SampleAll();
            foreach (var d in Registry.Live.ToArray())
                if (d.State != PLAYBACK_STATE.STOPPED && Registry.OnBus(data.Path, d.Info.Bus))
                    new EventInstance(d).stop(mode);
            Registry.SampleAll();
            return RESULT.OK;
        }
    }

    public struct Bank
    {
        internal string path;

        internal Bank(string p) { path = p; }

        public RESULT getEventCount(out int count)
        {
            getEventList(out EventDescription[] list);
            count = list.Length;
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getEventList(out EventDescription[] array)
        {
            var list = new List<EventDescription>();
            foreach (var info in Registry.Events.Values)
                if (path != null && info.Bank == path)
                    list.Add(new EventDescription(info));
            array = list.ToArray();
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    // FMOD.Studio.System: the studio system handle (RuntimeManager.StudioSystem).
    public struct System
    {
        public RESULT getBankList(out Bank[] array)
        {
            var list = new List<Bank>();
            foreach (var b in Registry.Banks)
                list.Add(new Bank(b));
            array = list.ToArray();
            return RESULT.OK;
        }

        public RESULT getBus(string path, out Bus bus)
        {
            bus = default;
            if (path == null) return RESULT.ERR_INVALID_PARAM;
            // Any path creates a bus on demand; real FMOD returns ERR_EVENT_NOTFOUND for a bus
            // that is not in a loaded bank.
            if (!Registry.Buses.TryGetValue(path, out var data))
                Registry.Buses[path] = data = new BusData { Path = path };
            bus = new Bus(data);
            return RESULT.OK;
        }
    }
}
