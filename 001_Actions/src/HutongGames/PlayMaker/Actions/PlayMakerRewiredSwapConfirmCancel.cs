/*
 * Asks ControllerManager.Instance to swap confirm and cancel when the state is entered. The call
 * is skipped when no manager exists, and the action finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Rewired")]
    [Tooltip("Swap Confirm Cancel")]
    public class PlayMakerRewiredSwapConfirmCancel : FsmStateAction
    {
        public override void Reset() { }

        public override void OnEnter()
        {
            if (ControllerManager.Instance != null)
            {
                ControllerManager.Instance.SwapConfirmCancel();
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
