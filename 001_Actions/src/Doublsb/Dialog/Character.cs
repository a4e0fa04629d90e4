using UnityEngine;

namespace Doublsb.Dialog
{
    /// <summary>
    /// A standing figure of one CHARACTER_TYPE in a CharactersGroup slot. It drives the
    /// StandingCharacterController on its own object: track 1 holds the emotion (looping), track 2
    /// the Show (speaking) or Hide (dimmed) pose.
    /// </summary>
    public class Character : MonoBehaviour
    {
        public const int EmotionTrack = 1;
        public const int PoseTrack = 2;

        public CHARACTER_TYPE character;
        public StandingCharacterController controller;

        private CHARACTER_ACTION_TYPE emotion = CHARACTER_ACTION_TYPE.Normal;
        private bool isShown;

        public CHARACTER_ACTION_TYPE Emotion
        {
            get { return emotion; }
        }

        private StandingCharacterController Controller
        {
            get
            {
                if (controller == null)
                {
                    controller = GetComponent<StandingCharacterController>();
                }
                return controller;
            }
        }

        /// <summary>
        /// Back to the controller's first pose: Idle with its start emote, and no pose yet.
        /// </summary>
        public void Init()
        {
            isShown = false;
            Controller.Init();
            emotion = Controller.animationString[Controller.StartAnimationIndex];
        }

        /// <summary>
        /// Loops the emote on track 1; an emote the controller does not list is refused and the
        /// current one stays.
        /// </summary>
        public void SetEmotion(CHARACTER_ACTION_TYPE _emotion)
        {
            if (!Controller.CheckEmote(_emotion))
            {
                Debug.LogWarning(string.Format("Character {0} has no emote {1}", character, _emotion));
                return;
            }
            emotion = _emotion;
            Controller.PlaySpine(EmotionTrack, emotion.ToString(), true);
        }

        public void Show()
        {
            isShown = true;
            // The controller's Show puts its start emote back on track 1, so the emotion follows it.
            Controller.Show();
            ApplyPose();
        }

        public void Hide()
        {
            isShown = false;
            Controller.Hide();
            ApplyPose();
        }

        /// <summary>
        /// The controller resets the skeleton in its OnEnable and again in its first Start, so the
        /// line's emotion and pose are put back after each (this component comes after the
        /// controller on the object).
        /// </summary>
        private void OnEnable()
        {
            ApplyPose();
        }

        private void Start()
        {
            ApplyPose();
        }

        private void ApplyPose()
        {
            if (Controller.CheckEmote(emotion))
            {
                Controller.PlaySpine(EmotionTrack, emotion.ToString(), true);
            }
            Controller.PlaySpineShowHide(PoseTrack, isShown);
        }
    }
}
