/*
 * Points a VideoPlayer's targetTexture at the RenderTexture in targetTexture. OnEnter resolves the
 * GameObject from the owner-default field, keeps its VideoPlayer in _vp, writes the texture and
 * finishes in the same frame.
 */
using UnityEngine.Video;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Video)]
	[Tooltip("Set the RenderTexture to draw to when VideoPlayer.renderMode is set to Video.VideoTarget.RenderTexture.")]
	public class VideoPlayerSetTargetTexture : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(VideoPlayer))]
		[Tooltip("The GameObject with as VideoPlayer component.")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("The RenderTexture")]
		public FsmTexture targetTexture;

		GameObject go;
		private VideoPlayer _vp;

		public override void Reset()
		{
			gameObject = null;
			targetTexture = null;
		}

		public override void OnEnter()
		{
			GetVideoPlayer();

			ExecuteAction();

			Finish();
		}

		void ExecuteAction()
		{

			if (_vp != null)
			{
				// The explicit cast throws if the FsmTexture holds a texture that is not a
				// RenderTexture.
				_vp.targetTexture = (RenderTexture) targetTexture.Value;
			}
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
