// Stands in for spine-unity (namespace Spine.Unity): the SkeletonDataAsset and the SkeletonGraphic
// UI component, whose AnimationState advances with each frame's time. The asset lists animation
// names and durations in place of an exported skeleton file.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    [Serializable]
    public class AnimationClipInfo
    {
        public string name;
        public float duration;
    }

    /// <summary>The skeleton's data; here only the list of its animations.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public List<AnimationClipInfo> animations = new List<AnimationClipInfo>();

        private SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                skeletonData = new SkeletonData();
                foreach (AnimationClipInfo clip in animations)
                {
                    skeletonData.Animations.Add(new Animation(clip.name, clip.duration));
                }
            }
            return skeletonData;
        }
    }

    /// <summary>A skeleton drawn in UI; its AnimationState is made from the data asset on first use.</summary>
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public bool unscaledTime;

        private AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                if (state == null && skeletonDataAsset != null)
                {
                    state = new AnimationState(skeletonDataAsset.GetSkeletonData(false));
                }
                return state;
            }
        }

        /// <summary>Clears all tracks of the animation state (the pose returns to setup).</summary>
        public void Clear()
        {
            AnimationState?.ClearTracks();
        }

        private void Update()
        {
            AnimationState?.Update(unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }
}
