// Stand-in for the FMOD Studio API (namespace FMOD.Studio): event instances, descriptions and buses
// over the stand-in's banks (FmodHost). Calls on an invalid handle return ERR_INVALID_HANDLE and
// default outputs (a stopped playback state).
using FMOD;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED,
    }

    public enum EVENT_PROPERTY
    {
        MINIMUM_DISTANCE,
        MAXIMUM_DISTANCE,
    }

    public struct EventDescription
    {
        internal StandIn.FmodHost.EventInfo info;

        public RESULT getID(out GUID id)
        {
            id = info?.guid ?? default;
            return info == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct EventInstance
    {
        internal int handle;

        private StandIn.FmodHost.Instance Get() => StandIn.FmodHost.GetInstance(handle);

        public bool isValid() => Get() != null;

        public RESULT start()
        {
            var i = Get();
            if (i == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            StandIn.FmodHost.Start(i);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            var i = Get();
            if (i == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            StandIn.FmodHost.Stop(i, mode == STOP_MODE.ALLOWFADEOUT ? "fade out" : "immediate");
            return RESULT.OK;
        }

        public RESULT release()
        {
            var i = Get();
            if (i == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            StandIn.FmodHost.Release(i);
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            var i = Get();
            state = i != null && i.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            var i = Get();
            description = new EventDescription { info = i?.ev };
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            var i = Get();
            if (i == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            i.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            var i = Get();
            volume = i?.volume ?? 0;
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPitch(float pitch)
        {
            var i = Get();
            if (i == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            i.pitch = pitch;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            var i = Get();
            if (i == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            i.attributes = attributes;
            return RESULT.OK;
        }

        public RESULT get3DAttributes(out ATTRIBUTES_3D attributes)
        {
            var i = Get();
            attributes = i?.attributes ?? default;
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setProperty(EVENT_PROPERTY index, float value)
        {
            var i = Get();
            if (i == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            i.properties[index] = value;
            return RESULT.OK;
        }

        public RESULT getProperty(EVENT_PROPERTY index, out float value)
        {
            var i = Get();
            value = -1;
            if (i == null)
            {
                value = 0;
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (i.properties.TryGetValue(index, out float set))
            {
                value = set;
            }
            return RESULT.OK;
        }
    }

    public struct Bus
    {
        internal StandIn.FmodHost.BusInfo info;

        public RESULT setVolume(float volume)
        {
            if (info == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            StandIn.FmodHost.SetBusVolume(info, volume);
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = info?.volume ?? 0;
            return info == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }
}
