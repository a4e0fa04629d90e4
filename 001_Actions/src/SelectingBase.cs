/*
 * Drives a selection highlight for a UI element from both pointer hover and EventSystem selection.
 * Pointer enter, move and exit set isOpen, fire the onOpen/onClose delegates and UnityEvents, and
 * toggle objSelecting and objSelecting02; select and deselect do the same only outside keyboard
 * mode. Each frame, Update pulses the highlight Image's colour, re-syncs both objects to
 * isSelected and raises onSelectEvent while open. Through ResetData, it also raises the open or
 * close event once on the first frame after each enable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine.AI;

public class SelectingBase : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, IPointerMoveHandler
{
  public GameObject objSelecting;
  public GameObject objSelecting02;
  public bool isShowOnKeyboard = true;
  public UnityEvent onOpenEvent;
  public UnityEvent onCloseEvent;
  public UnityEvent onSelectEvent;
  public Action onOpen;
  public Action onClose;
  private Image _imageSelecting;
  public Image imageSelecting
  {
    get
    {
      // While objSelecting is null, the lookup is retried on every read; once it exists, the Image
      // is fetched a single time, so an object without an Image leaves the property null unless
      // the setter is used.
      if (isFirstOpen)
      {
        if (objSelecting == null)
          return null;
        if (_imageSelecting == null)
        {
          _imageSelecting = objSelecting.GetComponent<Image>();
          if (_imageSelecting != null)
          {
            colorSelecting = _imageSelecting.color;
            colorSelectAnimate = _imageSelecting.color;
            // The pulse colour is the base colour at 30% of its alpha; for example, alpha 1 pulses
            // down to 0.3.
            colorSelectAnimate.a *= 0.3f;
          }
        }

        isFirstOpen = false;
      }
      return _imageSelecting;
    }
    set => _imageSelecting = value;
  }

  /// <summary>
  /// 是否被選中（統一判斷，如果是鍵盤用isOpen，滑鼠用EventSystem）
  /// </summary>
  public bool isSelected
  {
    get
    {
      // Keyboard mode relies on isOpen, which only the pointer handlers change there, because
      // select and deselect return early in that mode.
      if (GameData.isUsingKeyboard)
        return isOpen;
      return EventSystem.current.currentSelectedGameObject == gameObject;
    }
  }
  private Color colorSelecting;
  private Color colorSelectAnimate;
  float time;
  private bool isOpen;
  private bool isFirstOpen = true;
  private bool isFirstEnable = true;
  // ==================== Unity 生命週期 ====================
  public void Start()
  {
    isOpen = false;
    if (objSelecting != null)
      objSelecting.SetActive(false);
    if (objSelecting02 != null)
      objSelecting02.SetActive(false);
    if (imageSelecting != null)
      imageSelecting.raycastTarget = false;
  }

  public void OnEnable()
  {
    // Makes ResetData raise the open or close event once on the first Update after this enable.
    isFirstEnable = true;
    isOpen = false;
    if (objSelecting != null)
      objSelecting.SetActive(false);
    if (objSelecting02 != null)
      objSelecting02.SetActive(false);
    onCloseEvent?.Invoke();
  }

  public void Update()
  {
    if (!gameObject.activeInHierarchy)
      return;

    if (imageSelecting != null)
    {
      if (!isShowOnKeyboard && GameData.isUsingKeyboard)
      {
        imageSelecting.color = Color.clear;
      }
      else
      {
        // time advances 3 per second and PingPong(time, 1) goes 0 to 1 and back over 2 units, so
        // one full pulse lasts about 0.67 s.
        time += Time.unscaledDeltaTime * 3;
        imageSelecting.color = Color.Lerp(colorSelecting, colorSelectAnimate, Mathf.PingPong(time, 1));
      }
    }

    // ==================== 選取物件 ====================
    if (objSelecting != null)
    {
      // Runs every frame, so it overrides whatever the event handlers set whenever isSelected
      // disagrees.
      if (isSelected)
        objSelecting.SetActive(true);
      else
        objSelecting.SetActive(false);
    }

    // ==================== 選取物件02 ====================
    if (objSelecting02 != null)
    {
      if (isSelected)
        objSelecting02.SetActive(true);
      else
        objSelecting02.SetActive(false);
    }

    // ==================== 選取事件 ====================
    if (isOpen)
    {
      // Fires on every frame while isOpen is true, not once per opening.
      onSelectEvent?.Invoke();
    }
    ResetData();
  }

  public void ResetData()
  {
    if (isFirstEnable)
    {
      isFirstEnable = false;
      // Because OnEnable just cleared isOpen, this raises the close event unless a pointer or
      // select event opened the element before the first Update.
      if (!isOpen)
      {
        onCloseEvent?.Invoke();
      }
      else
      {
        onOpenEvent?.Invoke();
      }


    }
  }
  public void SetActive(bool isActive)
  {
    if (imageSelecting != null)
      if (imageSelecting.enabled != isActive)
        imageSelecting.enabled = isActive;
  }
  // ==================== Select/Deselect 實作 ====================

  public void OnSelect(BaseEventData eventData)
  {
    // In keyboard mode, selection changes are ignored and hover alone drives isOpen.
    if (GameData.isUsingKeyboard)
      return;

    onOpen?.Invoke();
    onOpenEvent?.Invoke();
    isOpen = true;

    if (objSelecting != null)
      objSelecting.SetActive(true);
    if (objSelecting02 != null)
      objSelecting02.SetActive(true);
  }

  public void OnDeselect(BaseEventData eventData)
  {
    if (GameData.isUsingKeyboard)
      return;

    onClose?.Invoke();
    onCloseEvent?.Invoke();
    isOpen = false;

    if (objSelecting != null)
      objSelecting.SetActive(false);
    if (objSelecting02 != null)
      objSelecting02.SetActive(false);
  }

  // ==================== PointerEnter/Exit 實作 ====================

  public void OnPointerEnter(PointerEventData eventData)
  {
    onOpen?.Invoke();
    onOpenEvent?.Invoke();
    isOpen = true;

    if (objSelecting != null)
      objSelecting.SetActive(true);
    if (objSelecting02 != null)
      objSelecting02.SetActive(true);
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    onClose?.Invoke();
    onCloseEvent?.Invoke();
    isOpen = false;

    if (objSelecting != null)
      objSelecting.SetActive(false);
    if (objSelecting02 != null)
      objSelecting02.SetActive(false);
  }
  void IPointerMoveHandler.OnPointerMove(PointerEventData eventData)
  {
    // Re-opens on movement when the pointer is already inside but isOpen was cleared, for example
    // by OnEnable or a deselect; the events fire only on that transition.
    if (!isOpen)
    {
      isOpen = true;
      onOpen?.Invoke();
      onOpenEvent?.Invoke();
      // ==================== 選取物件 ====================
      if (objSelecting != null)
        objSelecting.SetActive(true);

      // ==================== 選取物件02 ====================
      if (objSelecting02 != null)
        objSelecting02.SetActive(true);

    }
  }
}
