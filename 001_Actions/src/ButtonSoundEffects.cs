/*
 * Plays the base click sound whenever the Button on this object is clicked.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSoundEffects : SoundEffectsBase
{
    public override void Start()
    {
        base.Start();
        GetComponent<Button>().onClick.AddListener(PlayClickSound);
    }
}
