/*
 * Plays the base click sound whenever the TMP_Dropdown on this object changes value; the chosen
 * index is ignored.
 */
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropdownSoundEffects : SoundEffectsBase
{
    public override void Start()
    {
        base.Start();
        GetComponent<TMP_Dropdown>().onValueChanged.AddListener(PlayClickSound);
    }

    //播放声音
    public void PlayClickSound(int dropdownIndex)
    {
        base.PlayClickSound();
    }
}
