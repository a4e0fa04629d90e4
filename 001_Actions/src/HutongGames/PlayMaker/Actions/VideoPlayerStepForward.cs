/*
 * Advances a VideoPlayer by one frame on entering the state and finishes at once. The target
 * GameObject comes from the owner-default field, and the step is skipped when it has no
 * VideoPlayer.
 */
using UnityEngine.Video;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Video)]
	[Tooltip("Advances the current time by one frame immediately of a VideoPlayer.")]
	public class VideoPlayerStepForward : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(VideoPlayer))]
		[Tooltip("The GameObject with as VideoPlayer component.")]
		public FsmOwnerDefault gameObject;

		GameObject go;
		private VideoPlayer _vp;

		public override void Reset()
		{
			gameObject = null;
		}

		public override void OnEnter()
		{
			GetVideoPlayer();

			if (_vp != null)
			{
				_vp.StepForward();
			}
			
			Finish();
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
