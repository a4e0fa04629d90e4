/*
 * Keeps a vertical ScrollRect following whichever object the EventSystem has selected, but only
 * while GameData.isUsingKeyboard is false. Each frame, ScrollToSelected reads the current
 * selection and ignores anything outside the content. It also skips the work when the selection is
 * unchanged and IsInViewport still counts it as visible by its margin-or-30% rule. Otherwise,
 * CalculateTargetScrollPosition turns the item's world position relative to the viewport into a
 * target normalized Y. That target either centres the item or brings the far edge in with a
 * margin, and the scroll eases toward it by a fraction of the gap each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 讓 ScrollRect 跟隨當前選中的物件（完整考慮邊緣對齊）
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class AutoScrollToSelected : MonoBehaviour
{
  // ------------------------------------------------------
  // 可調參數
  // ------------------------------------------------------
  [SerializeField] private float scrollSpeed = 10f;      // 滾動速度倍率，可調
  /// <summary>
  /// Measured in normalized units, where 0 is the bottom and 1 the top; with 0.1, a target within a
  /// tenth of the scroll range of the current position is left alone, so easing can stop slightly
  /// short of the exact target.
  /// </summary>
  [SerializeField] private float scrollThreshold = 0.1f; // 捲動臨界值，防止微小抖動
  /// <summary>
  /// Fraction of the item's own height kept as room: a 100-unit item with 0.2 gets a 20-unit margin
  /// (times scale), used both by the visibility test and for how far past the edge to scroll.
  /// </summary>
  [SerializeField] private float marginPercent = 0.2f;   // 需要時預先滾動的比例
  /// <summary>
  /// Takes effect only when the content is more than twice as tall as the viewport.
  /// </summary>
  [SerializeField] private bool centerWhenPossible; // 若條目太小可置中

  // ------------------------------------------------------
  // 內部變數
  // ------------------------------------------------------
  private ScrollRect _scrollRect;
  // 讓外部可以在必要時注入自己已經取得的 ScrollRect
  public ScrollRect scrollRect
  {
    // Lazily fetches the sibling ScrollRect, which RequireComponent guarantees, so reads before
    // Start still work; the setter lets a caller supply a different one.
    get
    {
      if (_scrollRect == null)
        _scrollRect = GetComponent<ScrollRect>();
      return _scrollRect;
    }
    set => _scrollRect = value;
  }

  /// <summary>
  /// Remembers the last handled selection, so an unchanged selection that is still visible costs no
  /// recalculation.
  /// </summary>
  private GameObject _lastSelected;

  void Start()
  {
    // 若尚未指派，嘗試自動抓取
    if (_scrollRect == null)
      _scrollRect = GetComponent<ScrollRect>();
  }

  void Update()
  {
    if (!GameData.isUsingKeyboard)
      ScrollToSelected();
  }

  private void ScrollToSelected()
  {
    GameObject selected = EventSystem.current.currentSelectedGameObject;

    // 檢查條件：無選取或不是 Content 子物件則退出
    if (selected == null)
      return;

    // Selections outside scrollRect.content, such as buttons elsewhere in the menu, never move
    // this scroll.
    if (!IsChildOfContent(selected))
      return;

    // 若選取物件與上一次相同且仍在視圖內，就不重新滾動
    if (selected == _lastSelected && IsInViewport(selected))
      return;

    // Recorded before scrolling; while the item stays outside the viewport, each following frame
    // recomputes and moves again, which is what carries the easing across frames.
    _lastSelected = selected;

    // 依照目前的選取物件計算欲跳轉的目標位置（y 軸）
    float targetY = CalculateTargetScrollPosition(selected);

    // 若差異低於臨界值不動作
    if (Mathf.Abs(targetY - scrollRect.normalizedPosition.y) > scrollThreshold)
    {
      Vector2 targetPos = new Vector2(scrollRect.normalizedPosition.x, targetY);
      // Moves only part of the gap per frame: at scrollSpeed 10 and a 0.016 s frame, t is 0.16,
      // i.e. 16% of the remaining distance; a t above 1 clamps to an immediate jump.
      scrollRect.normalizedPosition = Vector2.Lerp(scrollRect.normalizedPosition, targetPos,
                                     scrollSpeed * Time.deltaTime);
    }
  }

  /// <summary>
  /// 檢查物件是否為 Content 的子物件（包含間接子物件）
  /// </summary>
  private bool IsChildOfContent(GameObject obj)
  {
    if (scrollRect.content == null) return false;
    // IsChildOf also accepts the content transform itself and descendants at any depth.
    return obj.transform.IsChildOf(scrollRect.content);
  }

  /// <summary>
  /// 判斷選取物件是否完全在滾動區域的可視範圍內
  /// </summary>
  private bool IsInViewport(GameObject selected)
  {
    var selectedRect = selected.GetComponent<RectTransform>();
    if (selectedRect == null) return false;

    var viewport = scrollRect.viewport;
    if (viewport == null) return false;

    // 取得世界座標角落
    Vector3[] corners = new Vector3[4];
    // World corners come as bottom-left, top-left, top-right, bottom-right, so index 1 gives the
    // top edge and index 0 the bottom.
    selectedRect.GetWorldCorners(corners);
    float itemTop = corners[1].y; // 上邊緣世界Y
    float itemBottom = corners[0].y; // 下邊緣世界Y

    // viewport 世界座標邊界
    Vector3[] viewCorners = new Vector3[4];
    viewport.GetWorldCorners(viewCorners);
    float viewTop = viewCorners[1].y;
    float viewBottom = viewCorners[0].y;

    // 取得物件高度與邊距 - 考慮物件的縮放
    float itemHeight = selectedRect.rect.height;
    float localMarginPx = itemHeight * marginPercent;
    float scaleFactor = selectedRect.lossyScale.y;
    // The margin is converted to world units with the item's lossy Y scale so it can be compared
    // with the world corners.
    float margin = localMarginPx * scaleFactor;

    float topWithMargin = itemTop + margin;

    // Fully visible with the margin: the top plus the margin stays below the view's top, and the
    // bottom minus the margin above the view's bottom.
    bool isFullyVisible = !(topWithMargin > viewTop ||
                          itemBottom - margin < viewBottom); // 如果物件需要滾動會返回 false

    // Example with margin 20: an item top at 100 and a view top at 110 give 120 > 110, so the
    // strict test fails and the partial check decides.
    if (!isFullyVisible)
    {
      // 檢查是否有至少 30% 的物件高度在視區內
      float visibleTop = Mathf.Min(itemTop, viewTop);
      float visibleBottom = Mathf.Max(itemBottom, viewBottom);
      float visibleHeight = visibleTop - visibleBottom;

      float minVisibleRatio = 0.3f; // 至少 30% 可見
      // With no overlap at all, visibleHeight is negative and this check fails.
      isFullyVisible = visibleHeight >= (itemHeight * minVisibleRatio);
    }

    return isFullyVisible;
  }

  /// <summary>
  /// 根據所選物件與 Content 的關係，計算應該跳轉到的目標位置（y 軸）
  /// </summary>
  private float CalculateTargetScrollPosition(GameObject selected)
  {
    RectTransform selectedRect = selected.GetComponent<RectTransform>();
    if (selectedRect == null)
      return scrollRect.normalizedPosition.y;

    RectTransform contentRect = scrollRect.content;
    RectTransform viewportRect = scrollRect.viewport;

    if (contentRect == null || viewportRect == null)
      return scrollRect.normalizedPosition.y;

    // 取得內容與視區高度（scaled height 在縮放內整體會變，
    // 但在 UI 中通常使用 rect.height 否則需另乘 scale）
    float contentH = contentRect.rect.height;
    float viewH = viewportRect.rect.height;

    // 取得物件高度
    float itemH = selectedRect.rect.height;

    // --------- 取得世界座標角落以計算精確位置 ---------
    Vector3[] itemCorners = new Vector3[4];
    selectedRect.GetWorldCorners(itemCorners);
    float itemTopWorld = itemCorners[1].y;   // 上邊
    float itemBottomWorld = itemCorners[0].y; // 下邊

    Vector3[] viewCorners = new Vector3[4];
    viewportRect.GetWorldCorners(viewCorners);
    float viewTopWorld = viewCorners[1].y;
    float viewBottomWorld = viewCorners[0].y;

    // 只有在 Content 本身比視窗高時才需要滾動
    if (contentH <= viewH)
      return scrollRect.normalizedPosition.y;

    // --------- 計算預留邊距（世界 Y 專用） ---------
    float localMarginPx = itemH * marginPercent;
    // Here the margin uses the content's lossy scale, unlike IsInViewport, which uses the item's.
    float scaleFactor = contentRect.lossyScale.y;
    float margin = localMarginPx * scaleFactor;

    // 目前的 normalizedPosition y
    float currentNormY = scrollRect.normalizedPosition.y;

    // 計算物件中心與視區中心
    float itemCenterWorld = (itemTopWorld + itemBottomWorld) * 0.5f;
    float viewCenterWorld = (viewTopWorld + viewBottomWorld) * 0.5f;

    // --------- 計算 Content 的邊緣位置 ---------
    Vector3[] contentCorners = new Vector3[4];
    contentRect.GetWorldCorners(contentCorners);
    float contentTopWorld = contentCorners[1].y;
    float contentBottomWorld = contentCorners[0].y;

    // 計算可滾動的總像素距離
    float contentVerticalSpan = contentTopWorld - contentBottomWorld;
    float viewVerticalSpan = viewTopWorld - viewBottomWorld;
    // Scrollable distance in world units; normalized 0 to 1 spans it, so dividing a world offset
    // by it gives the normalized change. Example: content 2000 tall and a viewport of 500 give
    // 1500.
    float deltaScreenY = contentVerticalSpan - viewVerticalSpan;

    // 計算物件中心與視區中心的差距
    float centerDiff = itemCenterWorld - viewCenterWorld;

    // --------- 自動置中（若可行） ---------
    if (centerWhenPossible && contentH > viewH * 2f && deltaScreenY > 0f)
    {
      // Shifts by the centre offset as a share of the scrollable span: an item 150 units above the
      // view centre with a 1500 span raises the target by 0.1.
      return Mathf.Clamp01(scrollRect.normalizedPosition.y + centerDiff / deltaScreenY);
    }

    // 重新計算可滾動空間
    contentRect.GetWorldCorners(contentCorners);
    contentTopWorld = contentCorners[1].y;
    contentBottomWorld = contentCorners[0].y;
    deltaScreenY = contentTopWorld - contentBottomWorld - (viewTopWorld - viewBottomWorld);

    // --------- 計算物件邊緣與視區邊緣的差距 ---------
    float halfMargin = margin * 0.5f;

    // 計算物件上下邊到視區上下緣的距離
    if (itemTopWorld + halfMargin > viewTopWorld)
    {
      // 物件上緣超出視區（需要向上滾）
      // 計算該移動多少才能將物件移進視區
      float diffUp = itemTopWorld + margin - viewTopWorld;
      // Half a margin decides whether to move, while a full margin sets the distance. Example:
      // margin 20 and an item top 30 above the view top give diffUp 50, and with a 1500 span the
      // target rises by about 0.033.
      if (deltaScreenY > 0f)
      {
        currentNormY = scrollRect.normalizedPosition.y + diffUp / deltaScreenY;
      }
    }
    else if (itemBottomWorld - halfMargin < viewBottomWorld)
    {
      // 物件下緣超出視區（需要向下滾）
      // 計算該移動多少才能將物件移進視區
      float diffDown = itemBottomWorld - margin - viewBottomWorld;
      if (deltaScreenY > 0f)
      {
        // diffDown is negative here, so the target decreases toward 0, the bottom of the content.
        currentNormY = scrollRect.normalizedPosition.y + diffDown / deltaScreenY;
      }
    }

    // Clamped because the margin can push past either end of the range; when neither edge is out,
    // the current position comes back unchanged.
    return Mathf.Clamp01(currentNormY);
  }
}
