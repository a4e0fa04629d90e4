/*
 * Plays an FMOD event at this object's position; the loop variant passes zero size and time, so no
 * duplicate check can skip it.
 */
using UnityEngine;

public class AnimatorFmodEvent : MonoBehaviour
{
    public void PlayFmodEvent(FMOD_EVENTS fmodEvent)
    {
        AudioManager.Instance.PlayOneShot(fmodEvent, transform.position);
    }

    public void PlayFmodLoopEvent(FMOD_EVENTS fmodEvent)
    {
        AudioManager.Instance.PlayOneShot(fmodEvent, transform.position, 0, 0);
    }
}
