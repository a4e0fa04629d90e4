/*
 * On entering the state, fires every listener on the Button's onClick once, then finishes in the
 * same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI")]
    [Tooltip("Button Click")]
    public class PlayMakerButtonClick : FsmStateAction
    {
        public Button button;

        public override void Reset() { }

        public override void OnEnter()
        {
            // With no button assigned, nothing fires, but the state still moves on.
            if (button != null)
            {
                button.onClick.Invoke();
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
