/*
 * Drives a Spine SkeletonGraphic for a standing character on two tracks: track 0 loops Idle, and
 * track 1 holds an emotion from animationString. Start and every enable clear the skeleton and
 * replay both tracks, so animationString must have an entry at StartAnimationIndex. PlaySpine
 * accepts only Idle or names in that list. It ignores a request for the animation already on the
 * track.
 */
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StandingCharacterController : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;
    public int StartAnimationIndex = 1;
    public List<CHARACTER_ACTION_TYPE> animationString = new List<CHARACTER_ACTION_TYPE>();
    private bool isShow = false;
    public bool CheckEmote(CHARACTER_ACTION_TYPE _emote)
    {
        for (int i = 0; i < animationString.Count; i++)
        {
            if (_emote == animationString[i]) return true;
        }
        return false;
    }

    void Start()
    {
        Init();
    }


    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        // Clearing isShow lets Show replay both tracks even when the controller was shown before.
        skeletonGraphic.Clear();
        isShow = false;
        Show();
    }

    public void Show()
    {
        if (isShow) return;

        isShow = true;
        PlaySpine(0, DIALOG_ANIMATOR_TYPE.Idle.ToString(), true);
        PlaySpine(1, animationString[StartAnimationIndex].ToString(), true);



    }
    public void Hide()
    {
        if (!isShow) return;

        StopAllCoroutines();
        isShow = false;
    }

    public void PlaySpine(int trackIndex, string _animatorName, bool _loop, System.Action _cb = null)
    {
        Spine.TrackEntry ne = skeletonGraphic.AnimationState.GetCurrent(trackIndex);
        if (ne != null && ne.Animation.Name == _animatorName) return;

        bool findAnimation = false;
        if (_animatorName == DIALOG_ANIMATOR_TYPE.Idle.ToString())
        {
            findAnimation = true;
        }
        else
        {
            for (int i = 0; i < animationString.Count; i++)
            {
                if (animationString[i].ToString() == _animatorName)
                {
                    findAnimation = true;
                    break;
                }
            }
        }
        if (!findAnimation) return;
        if (trackIndex > 0)
        {
            skeletonGraphic.AnimationState.ClearTrack(trackIndex);
            skeletonGraphic.AnimationState.SetEmptyAnimation(trackIndex, 0);
        }
        Spine.TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(trackIndex, _animatorName.ToString(), _loop);
        // A one-shot animation on an upper track is followed by an empty animation with a 0.5 s
        // mix, so the track fades out instead of holding its last pose.
        if (trackIndex > 0 && !_loop)
        {
            skeletonGraphic.AnimationState.AddEmptyAnimation(trackIndex, 0.5f, 0);
        }
        if (_cb != null)
        {
            // Spine raises Complete at the end of each loop, so on a looping entry the callback
            // can run repeatedly.
            trackEntry.Complete += (entry =>
            {
                if (_cb != null)
                {
                    _cb();
                }
            });
        }
    }
    public void PlaySpineShowHide(int trackIndex, bool isShow)
    {
        string showOrHide = "";
        if (isShow) showOrHide = DIALOG_ANIMATOR_TYPE.Show.ToString();
        else showOrHide = DIALOG_ANIMATOR_TYPE.Hide.ToString();
        // Unlike PlaySpine, this sets the Show or Hide animation on the given track without
        // checking the list or the current animation.
        skeletonGraphic.AnimationState.SetAnimation(trackIndex, showOrHide, true);
    }
}
