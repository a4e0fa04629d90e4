/*
 * Calls OnSetting(true) on SettingMenu.Instance when the state is entered, if an instance exists.
 * It finishes at once, without waiting for the menu to close.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("SettingMenu")]
    [Tooltip("Setting Menu")]
    public class PlayMakerOpenSettingMenu : FsmStateAction
    {
        public override void Reset() 
        {
        }

        public override void OnEnter()
        {
            if (SettingMenu.Instance != null)
            {
                SettingMenu.Instance.OnSetting(true);
            }
            Finish();
        }
    }
}
