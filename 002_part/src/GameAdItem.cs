/*
 * Drives one ad tile: SetAdInfo shows an entry's title and texture, OnClick passes the entry's
 * link and title to the GameAdManager singleton, and selection or pointer events toggle a
 * highlight object. Selection and hover share one highlight, so moving the pointer out hides it
 * even while the tile stays selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameAdItem : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, IPointerMoveHandler
{
    [Header("UI")]
    [SerializeField] private Image adImage;
    [SerializeField] private Text titleText;
    [SerializeField] private GameObject objSelecting;

    /// <summary>
    /// Entry from the last SetAdInfo call; OnClick does nothing until one is set.
    /// </summary>
    private GameAdInfo adInfo;

    private void Awake()
    {
        objSelecting.SetActive(false);
    }

    /// <summary>
    /// Hides the highlight; GameAdManager.Open calls this so no tile keeps a stale hover or
    /// selection look.
    /// </summary>
    public void ResetItem()
    {
        if (null != objSelecting)
        {
            objSelecting.SetActive(false);
        }
    }

    public void SetAdInfo(GameAdInfo info)
    {
        // Reactivates the tile because the manager hides surplus tiles when fewer ads arrive.
        gameObject.SetActive(true);
        if (null != objSelecting)
        {
            objSelecting.SetActive(false);
        }
        adInfo = info;
        if (titleText != null)
        {
            titleText.text = info.title;
        }
        if (null != adImage && null != info.imageTexture)
        {
            // The sprite covers the whole texture with a centred pivot, and a new Sprite is built
            // on every call.
            Rect spriteRect = new Rect(0, 0, adInfo.imageTexture.width, adInfo.imageTexture.height);
            Sprite sprite = Sprite.Create(adInfo.imageTexture, spriteRect, new Vector2(0.5f, 0.5f));
            
            adImage.enabled = true;
            adImage.sprite = sprite;
        } 
        else 
        {
            adImage.sprite = null;
        }
    }

    public void OnClick()
    {
        if (GameAdManager.Instance != null && adInfo != null)
        {
            GameAdManager.Instance.OnAdClicked(adInfo.link, adInfo.title);
        }
    }

    /// <summary>
    /// 当广告项被选中时调用
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        if (objSelecting != null)
        {
            objSelecting.SetActive(true);
        }
    }

    /// <summary>
    /// 当广告项取消选中时调用
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        if (objSelecting != null)
        {
            objSelecting.SetActive(false);
        }
    }

    /// <summary>
    /// 当鼠标移入广告项时调用
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (objSelecting != null)
        {
            objSelecting.SetActive(true);
        }
    }


    /// <summary>
    /// 当鼠标移出广告项时调用
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (objSelecting != null)
        {
            objSelecting.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the highlight again on pointer movement, so it comes back if a deselect hid it while
    /// the pointer is still over the tile.
    /// </summary>
    void IPointerMoveHandler.OnPointerMove(PointerEventData eventData)
    {
        if (objSelecting != null)
        {
            objSelecting.SetActive(true);
        }
    }
}
