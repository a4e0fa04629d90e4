/*
 * Asks AudioManager.Instance to stop all background music on entering the state and finishes in
 * the same frame. With no manager, it only finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FMOD")]
    [Tooltip("Fmod use")]
    public class PlayMakerFmodBGMStopAll : FsmStateAction
    {
        public override void Reset() 
        {
        }

        public override void OnEnter()
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.StopAllBGM();
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
