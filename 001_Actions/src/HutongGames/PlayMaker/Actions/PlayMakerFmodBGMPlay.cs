/*
 * Starts background music by the int in BGMIndex, which can be bound to a local or global FSM
 * variable, then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FMOD")]
    [Tooltip("Play BGM by Global or Local FSM Int Variable")]
    public class PlayMakerFmodBGMPlay : FsmStateAction
    {
        [RequiredField]
        public FsmInt BGMIndex;

        public override void Reset() 
        {
            // The int 0 becomes an FsmInt by implicit conversion.
            BGMIndex = 0 ;
        }

        public override void OnEnter()
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayBGM(BGMIndex.Value);
            }
            Finish();
        }
    }
}
