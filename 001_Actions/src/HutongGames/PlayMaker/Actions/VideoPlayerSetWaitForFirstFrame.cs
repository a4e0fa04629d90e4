/*
 * Copies a bool from an FSM variable into VideoPlayer.waitForFirstFrame on entering the state and
 * finishes at once. GetVideoPlayer must run first, because ExecuteAction reads only the _vp it
 * leaves behind.
 */
using UnityEngine.Video;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Video)]
	[Tooltip("Set whether the player will wait for the first frame to be loaded into the texture before starting playback when VideoPlayer.playOnAwake is on")]
	public class VideoPlayerSetWaitForFirstFrame : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(VideoPlayer))]
		[Tooltip("The GameObject with as VideoPlayer component.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("The Value")]
		[UIHint(UIHint.Variable)]
		public FsmBool waitForFirstFrame;


		GameObject go;
		private VideoPlayer _vp;

		public override void Reset()
		{
			gameObject = null;
			waitForFirstFrame = null;
		}

		public override void OnEnter()
		{
			GetVideoPlayer();

			ExecuteAction();

			Finish();
		}

		void ExecuteAction()
		{
			// If no VideoPlayer is found, nothing is written.
			if (_vp == null)
				return;
			
			// The value is read once on entry, so a later change to the variable takes effect only
			// when the state is entered again.
			_vp.waitForFirstFrame = waitForFirstFrame.Value;

		}
		
		void GetVideoPlayer()
		{
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			
			if (go != null )
			{
				_vp = go.GetComponent<VideoPlayer>();
			}
		}
	}
}
