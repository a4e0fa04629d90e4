/*
 * Base for UI sound components: the hover sound plays on pointer enter and on selection, such as
 * keyboard or gamepad navigation. PlayClickSound plays the click sound, and subclasses hook it to
 * their control's event in Start. Both go through AudioManager's UI path at the origin, with no
 * duplicate check. isActive, set by SetActive, mutes everything, and exit and deselect play
 * nothing.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundEffectsBase : MonoBehaviour, ISelectHandler
    , IEventSystemHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    public EventReference clickSoundEvent;
    public EventReference hoverSoundEvent;

    private bool isActive = true;

    public virtual void Start()
    {
    }

    /// <summary>
    /// 设置播放声音开关
    /// </summary>
    /// <param name="isCanPlay"></param>
    public virtual void SetActive(bool isCanPlay)
    {
        isActive = isCanPlay;
    }

    public virtual void PlayClickSound()
    {
        if (isActive == false)
        {
            return;
        }

        AudioManager.Instance.PlayOneShotUI(clickSoundEvent, Vector3.zero);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if (isActive == false)
        {
            return;
        }

        AudioManager.Instance.PlayOneShotUI(hoverSoundEvent, Vector3.zero);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        if (isActive == false)
        {
            return;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (isActive == false)
        {
            return;
        }

        AudioManager.Instance.PlayOneShotUI(hoverSoundEvent, Vector3.zero);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (isActive == false)
        {
            return;
        }
    }
}
