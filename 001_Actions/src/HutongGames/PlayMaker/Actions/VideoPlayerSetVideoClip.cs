/*
 * Assigns the VideoClip held in videoClip to a VideoPlayer's clip on entering the state, then
 * finishes. The object is cast with as, so anything that is not a VideoClip, or an empty value,
 * sets clip to null.
 */
using UnityEngine.Video;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Video)]
	[Tooltip("Sets the VideoClip of a VideoPlayer.")]
	public class VideoPlayerSetVideoClip : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(VideoPlayer))]
		[Tooltip("The GameObject with a VideoPlayer component.")]
		public FsmOwnerDefault gameObject;

		[ObjectType(typeof(VideoClip))]
		[Tooltip("The VideoClip.")]
		public FsmObject videoClip;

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
				_vp.clip = videoClip.Value as VideoClip;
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
