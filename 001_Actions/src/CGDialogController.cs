/*
 * Shows or hides this dialog object and plays Spine animations on its SkeletonGraphic. The int
 * overload builds names such as "Action_03" from action IDs and passes them to the string overload
 * on track StartAnimationIndex. That overload skips a repeat of the animation already playing,
 * then sets the animation, optionally queues a looping follow-up, and attaches the callback.
 */
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CGDialogController : MonoBehaviour
{
    public CG_TYPE cgType;
    public SkeletonGraphic skeletonGraphic;
    public int StartAnimationIndex;
    public void Open()
    {
        this.gameObject.SetActive(true);
    }
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
    
    public void PlaySpine(int _actionID, int _actionNextID, System.Action _cb = null)
    {

        string animationName = "";
        if (_actionID > -1)
        {
        
            // D2 pads to two digits: 3 becomes "Action_03", 12 stays "Action_12".
            animationName = string.Format("Action_{0:D2}", _actionID);
        }
        string animationNextName = "";
        if (_actionNextID > -1)
        {
            animationNextName = string.Format("Action_{0:D2}", _actionNextID);
        }
    
        // A negative action ID plays nothing, even with a valid next ID, and the callback is never
        // attached.
        if (_actionID > -1)
        {
            PlaySpine(StartAnimationIndex, animationName, animationNextName,_cb);
        }
    }
    
    public void PlaySpine(int trackIndex, string _animatorName, string _nextAnimationName, System.Action _cb = null)
    {

        // The duplicate check applies only without a follow-up. A pair always restarts.
        if(_nextAnimationName == "")
        {
            
            var current = skeletonGraphic.AnimationState.GetCurrent(trackIndex);
            if (current != null)
            {
                string currentAnimationName = current.Animation.Name;
                Debug.Log("當前播放的動畫: " + currentAnimationName);
                if (currentAnimationName == _animatorName)
                {
                    Debug.Log("動畫 " + _animatorName + " 已經在播放中，無需重複播放。");
                    // Returning here also drops the callback.
                    return;
                }
            }
        }
        
        // Tracks above 0 are cleared and set to an empty animation first. Track 0 is simply
        // replaced by SetAnimation.
        if (trackIndex > 0)
        {
            skeletonGraphic.AnimationState.ClearTrack(trackIndex);
            skeletonGraphic.AnimationState.SetEmptyAnimation(trackIndex, 0);
        }
        Debug.Log("播放動畫: " + _animatorName);
    
        TrackEntry trackEntry;
        if (_nextAnimationName != "")
        {
            // 先播放指定動畫，但不循環（looping = false）
            trackEntry = skeletonGraphic.AnimationState.SetAnimation(trackIndex, _animatorName, false);
            // 將下一個動畫添加到同一個 trackIndex 上，設定循環 = true
            skeletonGraphic.AnimationState.AddAnimation(trackIndex, _nextAnimationName, true, 0f);
        }
        else
        {
            // 直接在指定的 trackIndex 上播放循環動畫
            trackEntry = skeletonGraphic.AnimationState.SetAnimation(trackIndex, _animatorName, true);
        }
    
        if (_cb != null)
        {
            // On a looping entry, Complete fires at the end of every loop, so the callback can run
            // repeatedly. With a follow-up, it fires when the first, non-looping animation ends.
            trackEntry.Complete += delegate(TrackEntry entry)
            {
                _cb?.Invoke();
            };
        }
    }
}
