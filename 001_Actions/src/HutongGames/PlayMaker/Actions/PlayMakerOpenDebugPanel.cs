/*
 * Opens DebugPanel.Instance when the state is entered, skipping the call if no instance exists,
 * and finishes immediately either way.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DebugPanel")]
    [Tooltip("Debug Panel")]
    public class PlayMakerOpenDebugPanel : FsmStateAction
    {
        public override void Reset() 
        {
        }

        public override void OnEnter()
        {
            if (DebugPanel.Instance != null)
            {
                DebugPanel.Instance.Open();
            }
            Finish();
        }
    }
}
