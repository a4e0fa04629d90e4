/*
 * Plays one FMOD event at the owner's position through AudioManager.Instance and finishes at once.
 * UIUse picks the UI path, which passes a fixed 1 and does not use replaySize or replayTime.
 * Otherwise both limits go to PlayOneShot.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FMOD")]
    [Tooltip("Fmod use")]
    public class PlayMakerFmod : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The FMOD Event Path to play. Example: event:/MyEvent")]
        public FMOD_EVENTS fmodEvent;
        public bool UIUse;
        [Tooltip("音效在範圍內重複撥放會失效. 如要強制撥放請輸入0")]
        public float replaySize = -1;
        [Tooltip("音效在時間內重複撥放會失效. 如要強制撥放請輸入0")]
        public float replayTime = -1;
        public override void Reset() { }

        public override void OnEnter()
        {
            // Without an AudioManager nothing plays, but the action still finishes.
            if (AudioManager.Instance != null)
            {
                if (UIUse)
                {
                    AudioManager.Instance.PlayOneShotUI(fmodEvent, Owner.transform.position, 1);
                }
                else
                {
                    AudioManager.Instance.PlayOneShot(fmodEvent, Owner.transform.position, replaySize, replayTime);
                }
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
