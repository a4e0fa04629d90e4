/*
 * Tells ControllerManager.Instance to load its use data when the state is entered. With no
 * manager, the call is skipped, and the action finishes immediately in both cases.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Rewired")]
    [Tooltip("Load Use Data")]
    public class PlayMakerRewiredLoad : FsmStateAction
    {
        public override void Reset() { }

        public override void OnEnter()
        {
            if (ControllerManager.Instance != null)
            {
                ControllerManager.Instance.LoadUseData();
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
