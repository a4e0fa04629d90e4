/*
 * Shows the prompt sprite for one Rewired action and keeps itself in ControllerManager's list
 * while enabled. Every frame it eases the CanvasGroup alpha toward 1 while the action is held and
 * toward 0.8 otherwise. Every 0.2 s of unscaled time it asks ControllerManager for the sprite
 * matching the current controller type, and hides the image and text when none is found.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class JoystickImageByActionContorller : MonoBehaviour
{
  public ControllerDataCategory category;
  public bool isMouse;
  public bool isNeedAnimtion = true;
  public string antionsName; //ConstText.JumpActions.Jump
  public AxisRange axisRange;
  public CanvasGroup canvasGroup;
  private TMPro.TextMeshProUGUI text;
  public GameObject objImage;
  public Image image;
  public bool lastUsingJoystick;
  private float timer;
  public bool needReset = true;
  public bool useControllerType;
  public ControllerType selectedControllerType;
  public bool debug;
  /// <summary>
  /// useControllerType overrides everything; otherwise the joystick flag wins, and without a
  /// joystick, isMouse picks Mouse over Keyboard.
  /// </summary>
  public ControllerType controllerType
  {
    get
    {
      if (useControllerType)
      {
        return selectedControllerType;
      }
      if (!GameData.isUsingJoystick)
      {
        if (!isMouse)
        {
          return ControllerType.Keyboard;
        }
        else
        {
          return ControllerType.Mouse;
        }
      }
      return ControllerType.Joystick;
    }
  }


  private void Start()
  {
    if (text == null)
    {
      text = GetComponentInChildren<TMPro.TextMeshProUGUI>();
    }
    needReset = true;
  }

  private void OnEnable()
  {
    // Registers on enable and is removed again in OnDisable, so ControllerManager's list holds
    // only enabled prompts.
    ControllerManager.joystickImageByActionContorllers.Add(this);
    needReset = true;
  }

  private void OnDisable()
  {
    ControllerManager.joystickImageByActionContorllers.Remove(this);
  }
  private void Update()
  {
    OnButtonsUpdate();
    // Unscaled time keeps the 0.2 s refresh running even when timeScale is zero.
    timer += Time.unscaledDeltaTime;
    if (timer < 0.2f)
    {
      return;
    }
    timer = 0;
    SetButtonData();
  }

  private void OnButtonsUpdate()
  {
    bool isPressed = CheckButtonPress();
    AdjustCanvasGroupAlpha(isPressed);
  }

  private void SetButtonData()
  {
    Sprite targetSprite = ControllerManager.Instance.GetSpriteByAction(category, controllerType, this.antionsName, axisRange, debug);
    if (targetSprite == null)
    {
      SetActiveIfNotNull(objImage, false);
      SetTextVisibility(false);
    }
    else
    {
      image.sprite = targetSprite;
      // Text is shown only if objImage exists and was activated; without objImage it stays hidden
      // even when a sprite was found.
      bool shouldShowText = SetActiveIfNotNull(objImage, true);
      SetTextVisibility(shouldShowText);
    }
  }

  private bool SetActiveIfNotNull(GameObject obj, bool active)
  {
    if (obj != null)
    {
      obj.SetActive(active);
      return active;
    }
    return false;
  }

  private void SetTextVisibility(bool isVisible)
  {
    if (text != null)
    {
      text.enabled = isVisible;
    }
  }

  private bool CheckButtonPress()
  {
    if (ControllerManager.player.GetButton(this.antionsName))
    {
      return true;
    }
    return false;
  }

  private void AdjustCanvasGroupAlpha(bool isPressed)
  {
    if (!isNeedAnimtion)
      return;
    // Moves at 10 alpha units per second, so the swing between 0.8 and 1 takes about 0.02 s.
    float alphaSpeed = Time.unscaledDeltaTime * 10;
    float targetAlpha = isPressed ? 1.0f : 0.8f;
    canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, targetAlpha, alphaSpeed);
  }
}
