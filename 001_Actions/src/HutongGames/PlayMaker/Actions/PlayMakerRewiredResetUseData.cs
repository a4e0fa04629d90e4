/*
 * Resets ControllerManager's use data for the Rewired ControllerType chosen in controller, then
 * finishes at once. With no manager, it only finishes.
 */
using HutongGames.PlayMaker;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Rewired")]
    [Tooltip("Reset Use Data")]
    public class PlayMakerRewiredResetUseData : FsmStateAction
    {
        /// <summary>
        /// This Rewired enum is picked in the inspector; Reset does not change it.
        /// </summary>
        public ControllerType controller;
        public override void Reset() { }
        public override void OnEnter()
        {
            if (ControllerManager.Instance != null)
            {
                ControllerManager.Instance.ResetUseData(controller);
            }
            Finish();
        }
        public override void OnUpdate()
        {
        }
    }
}
