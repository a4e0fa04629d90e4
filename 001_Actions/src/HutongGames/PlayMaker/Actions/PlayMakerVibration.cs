/*
 * Starts a vibration through ControllerManager.Instance.SetVibration on entering the state and
 * finishes without waiting for it to end. The motor level defaults to 0.5 and the duration to 0.3.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Vibration")]
    [Tooltip("Vibration")]
    public class PlayMakerVibration : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [HasFloatSlider(0f, 1f)]
        [Tooltip("震動強度 (0.0 to 1.0)")]
        public float motorLevel = 0.5f;
        [Tooltip("震動時間")]
        public float duration = 0.3f;
        
        public override void Reset() 
        {
        }

        public override void OnEnter()
        {
            if (ControllerManager.Instance != null)
            {
                // The first argument is fixed at 0, so every use of this action sends the same
                // index.
                ControllerManager.Instance.SetVibration(0, motorLevel, duration);
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
