/*
 * Plays the click sound on every slider value change, for example on each step while dragging, and
 * the hover sound on pointer enter. Both play through AudioManager's UI path at the origin. Unlike
 * SoundEffectsBase, there is no on or off switch.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderSoundEffects : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
    public EventReference clickSoundEvent;
    public EventReference hoverSoundEvent;

    void Start()
    {
        GetComponent<Slider>().onValueChanged.AddListener(PlayClickSound);
    }

    //播放声音
    public void PlayClickSound(float value)
    {
        AudioManager.Instance.PlayOneShotUI(clickSoundEvent, Vector3.zero);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        AudioManager.Instance.PlayOneShotUI(hoverSoundEvent, Vector3.zero);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
