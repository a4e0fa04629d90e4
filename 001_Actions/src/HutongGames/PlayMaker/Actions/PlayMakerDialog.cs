/*
 * Plays the dialogue chosen by dialogTitle through DialoguePanel.Instance and holds the state
 * until the panel reports it is done. Two callbacks are handed to Play: stopAction sends
 * onDialogOverCB, and endAction sends onOverCB and then finishes the action. When no panel exists
 * or the title is Null, the action finishes at once and neither event is sent.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Events;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Dialog")]
    [Tooltip("播放對話，並在對話結束時觸發相關事件")]
    public class PlayMakerDialog : FsmStateAction
    {
        [Tooltip("要播放的對話標題類型")]
        public DIALOG_TITLE_TYPE dialogTitle;
        [Tooltip("對話完全結束時需要執行的事情")]
        public FsmEvent onDialogOverCB;
        [Tooltip("對話完全結束且看板消失後需要執行的事情")]
        public FsmEvent onOverCB;

        public override void Reset() 
        {
            // Setting the title to Null makes OnEnter skip playback until a title is picked.
            dialogTitle = DIALOG_TITLE_TYPE.Null;
            onDialogOverCB = null;
        }

        public override void OnEnter()
        {   
            if (DialoguePanel.Instance != null && dialogTitle != DIALOG_TITLE_TYPE.Null)
            {
                UnityAction stopAction = () => 
                {
                    // An unset event is skipped, so Fsm.Event only gets a real event.
                    if (onDialogOverCB != null)
                    {
                        Fsm.Event(onDialogOverCB);
                    }
                };

                System.Action endAction = () => 
                {
                    if (onOverCB != null)
                    {
                        Fsm.Event(onOverCB);
                    }
                    // With a dialogue, Finish waits until the dialogue panel runs endAction.
                    Finish();
                };

                DialoguePanel.Instance.Play(dialogTitle, false, true, stopAction, endAction);
            }
            else
            {
                // No panel or no title: nothing plays, so the state moves on.
                Finish();
            }
        }

        public override void OnUpdate()
        {
        }
    }
}
