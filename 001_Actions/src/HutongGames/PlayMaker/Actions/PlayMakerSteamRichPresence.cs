/*
 * Sets the Steam rich presence to status through SteamRichPresence.Instance on entering the state
 * and finishes at once. With no instance, no call is made.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Steam")]
    [Tooltip("Steam Rich Presence")]
    public class PlayMakerSteamRichPresence : FsmStateAction
    {
        [RequiredField]
        [Tooltip("如果是none則代表清除")]
        public SteamRichPresence.RichPresenceStatus status;

        public override void Reset() 
        {
        }

        public override void OnEnter()
        {
            if (SteamRichPresence.Instance != null)
            {
                SteamRichPresence.Instance.SetRichPresence(status);
            }
            Finish();
        }
    }
}
