/*
 * Opens webUrl through Application.OpenURL when the state is entered and finishes at once, without
 * waiting for the page.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("GameAd")]
    [Tooltip("Connnect Web")]
    public class PlayMakerConnnectWeb : FsmStateAction
    {
        public string webUrl;

        public override void Reset() { }

        public override void OnEnter()
        {
            Application.OpenURL(webUrl);
            // Finishing here lets the state continue in the same frame as the open request.
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
