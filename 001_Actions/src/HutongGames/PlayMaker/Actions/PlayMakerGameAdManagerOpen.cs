/*
 * Opens GameAdManager.Instance on entering the state and finishes in the same frame. If no
 * instance exists, the call is skipped and the state moves on.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("GameAd")]
    [Tooltip("GameAdManager Open")]
    public class PlayMakerGameAdManagerOpen : FsmStateAction
    {
        public override void Reset() { }

        public override void OnEnter()
        {
            if (GameAdManager.Instance != null)
            {
                GameAdManager.Instance.Open();
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
