// Stand-in for FMOD's Unity integration (namespace FMODUnity): EventReference, RuntimeManager,
// RuntimeUtils and StudioEventEmitter. An unknown event or bus logs an error and gives an invalid
// handle, whose calls then return ERR_INVALID_HANDLE.
using System;
using FMOD;
using FMOD.Studio;
using StandIn;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>An event by GUID; data may name it by Path only, and the GUID is then found in the banks.</summary>
    [Serializable]
    public struct EventReference : ISerializationCallbackReceiver
    {
        public GUID Guid;
        public string Path;

        public bool IsNull => Guid.IsNull;

        public override string ToString() => $"{Guid} {Path}";

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            if (Guid.IsNull && !string.IsNullOrEmpty(Path))
            {
                Guid = RuntimeManager.PathToGUID(Path);
            }
        }
    }

    public static class RuntimeManager
    {
        public static GUID PathToGUID(string path)
        {
            FmodHost.EventInfo info = FmodHost.FindEvent(path);
            if (info == null)
            {
                Debug.LogError("[FMOD] Event not found: " + path);
                return default;
            }
            return info.guid;
        }

        public static EventReference PathToEventReference(string path)
        {
            return new EventReference { Guid = PathToGUID(path), Path = path };
        }

        public static EventInstance CreateInstance(GUID guid)
        {
            FmodHost.EventInfo info = FmodHost.FindEvent(guid);
            if (info == null)
            {
                Debug.LogError("[FMOD] Event not found: " + guid);
                return default;
            }
            return FmodHost.Create(info);
        }

        public static EventInstance CreateInstance(EventReference eventReference)
        {
            return CreateInstance(eventReference.Guid);
        }

        public static Bus GetBus(string path)
        {
            FmodHost.BusInfo info = FmodHost.FindBus(path);
            if (info == null)
            {
                Debug.LogError("[FMOD] Bus not found: " + path);
            }
            return new Bus { info = info };
        }
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 v) => new VECTOR { x = v.x, y = v.y, z = v.z };

        public static ATTRIBUTES_3D To3DAttributes(this Vector3 position)
        {
            return new ATTRIBUTES_3D
            {
                position = position.ToFMODVector(),
                forward = Vector3.forward.ToFMODVector(),
                up = Vector3.up.ToFMODVector(),
            };
        }
    }

    /// <summary>Plays its event on Play (a new instance when the last one is gone); stops and releases it when destroyed.</summary>
    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;

        private EventInstance instance;

        public EventInstance EventInstance => instance;

        public void Play()
        {
            if (EventReference.IsNull)
            {
                return;
            }
            if (!instance.isValid())
            {
                instance = RuntimeManager.CreateInstance(EventReference);
            }
            instance.set3DAttributes(transform.position.To3DAttributes());
            instance.start();
        }

        private void OnDestroy()
        {
            if (instance.isValid())
            {
                instance.stop(STOP_MODE.IMMEDIATE);
                instance.release();
            }
        }
    }
}
