/*
 * Plays the FMOD event stored at nowIndex at this object's position. This class never changes
 * nowIndex; other code sets it, and an index outside the list is reset to 0 first.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class AnimatorMultiFmodEvent : MonoBehaviour
{
    [System.Serializable]
    public class MultiFmodData
    {
        public FMOD_EVENTS type;
    }

    public List<MultiFmodData> fmodEvents = new List<MultiFmodData>();
    public int nowIndex = 0;
    public void PlayFmodEvent()
    {
        if (fmodEvents.Count == 0)
        {
            Debug.LogWarning("No FMOD events assigned to play.");
            return;
        }

        // Example: with three events and nowIndex 5, the index becomes 0 and the first event
        // plays.
        if (nowIndex >= fmodEvents.Count || nowIndex < 0)
        {
            Debug.LogWarning("Index out of range, resetting to 0.");
            nowIndex = 0;
        }

        FMOD_EVENTS fmodEvent = fmodEvents[nowIndex].type;
        AudioManager.Instance.PlayOneShot(fmodEvent, transform.position);
    }
}
