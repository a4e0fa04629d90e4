/*
 * Saves use data through ControllerManager.Instance on entering the state, the counterpart of the
 * load action. It finishes immediately whether or not a manager exists.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Rewired")]
    [Tooltip("Save Use Data")]
    public class PlayMakerRewiredSave : FsmStateAction
    {
        public override void Reset() { }

        public override void OnEnter()
        {
            if (ControllerManager.Instance != null)
            {
                ControllerManager.Instance.SaveUseData();
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
