/*
 * Plays the click sound when the Toggle on this object turns on; turning it off is silent.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleSoundEffects : SoundEffectsBase
{
    public override void Start()
    {
        base.Start();
        GetComponent<Toggle>().onValueChanged.AddListener(PlayClickSound);
    }

    //播放声音
    public void PlayClickSound(bool isToggle)
    {
        if (isToggle == true)
        {
            base.PlayClickSound();
        }
    }
}
