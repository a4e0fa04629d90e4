/*
 * Invokes the Button's onClick on every frame in which the Rewired player reports the action named
 * antionsName as held, so holding it clicks repeatedly.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class ControllerButton : MonoBehaviour
{
  public string antionsName;
  private Button button;

  private bool CheckButtonPress()
  {
    if (ControllerManager. player.GetButton(antionsName))
    {
      return true;
    }

    return false;
  }
  public void Start()
  {
    button = GetComponent<Button>();
  }
  private void Update()
  {

    if (CheckButtonPress() && button != null)
    {
      button.onClick.Invoke();
    }

  }

}
