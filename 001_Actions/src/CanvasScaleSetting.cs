using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 根據螢幕比例自動調整 Canvas Scaler 的 Match 屬性
/// </summary>
public class CanvasScaleSetting : MonoBehaviour
{


  private CanvasScaler canvasScaler;
  public static float scale;
  void Start()
  {
    // 取得當前 GameObject 上的 CanvasScaler
    canvasScaler = GetComponent<CanvasScaler>();

    // 根據螢幕長寬比決定調整策略
    scale = (float)Screen.width / (float)Screen.height;

    // Wider than 2.1 to 1 matches the width; 16:9, about 1.78, matches the height.
    if (scale > 2.1f)
    {
      // 當螢幕比例大於 2.1（較寬），優先依寬度縮放
      canvasScaler.matchWidthOrHeight = 1f;
    }
    else
    {
      // 其他情況依高度縮放（常規設定）
      canvasScaler.matchWidthOrHeight = 0f;
    }
  }

  // Update is called once per frame
  void Update()
  {
    // Start leaves this null only when the object has no CanvasScaler.
    if (canvasScaler == null) return;

    // 每幀檢查螢幕比例變化（增加運行時動態調整能力）
    scale = (float)Screen.width / (float)Screen.height;

    if (scale > 2.1f)
    {
      // 確保寬屏時使用寬度縮放
      if (canvasScaler.matchWidthOrHeight != 1f)
      {
        canvasScaler.matchWidthOrHeight = 1f;
      }
    }
    else
    {
      // 確保一般比例時使用高度縮放
      if (canvasScaler.matchWidthOrHeight != 0f)
      {
        canvasScaler.matchWidthOrHeight = 0f;
      }
    }
  }
}
