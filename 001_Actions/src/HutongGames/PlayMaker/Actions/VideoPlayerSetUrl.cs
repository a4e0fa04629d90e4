/*
 * Sets a VideoPlayer's url from an FsmString on entering the state and finishes at once.
 * GetVideoPlayer resolves the target GameObject, falling back to the owner when so set, and stores
 * its VideoPlayer in _vp for ExecuteAction.
 */
using UnityEngine.Video;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Video)]
	[Tooltip("Sets the url value of a VideoPlayer.")]
	public class VideoPlayerSetUrl : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(VideoPlayer))]
		[Tooltip("The GameObject with a VideoPlayer component.")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("The url Value")]
		public FsmString url;

		GameObject go;
		private VideoPlayer _vp;

		public override void Reset()
		{
			gameObject = null;
			url = null;
		}

		public override void OnEnter()
		{
			GetVideoPlayer();

			ExecuteAction();

			Finish();
		}

		void ExecuteAction()
		{
			// If no VideoPlayer was found, the url is left as it is.
			if (_vp != null)
			{
				_vp.url = url.Value;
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
