/*
 * Switches the FMOD snapshot to _snapshotType through AudioManager.Instance on entering the state,
 * then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FMOD")]
    [Tooltip("Fmod use")]
    public class PlayMakerFmodSetSnapshots : FsmStateAction
    {
        /// <summary>
        /// Set in the inspector; Reset leaves it untouched, and with no manager the value goes
        /// unused.
        /// </summary>
        public SNAPSHOT_TYPE _snapshotType;

        public override void Reset() { }

        public override void OnEnter()
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.SetSnapshots(_snapshotType);
            }
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
