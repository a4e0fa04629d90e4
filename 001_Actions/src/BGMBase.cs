/*
 * Drives one music track through the StudioEventEmitter on the same object. _isPlay turns a
 * repeated Play or Stop into a no-op. Play restarts at full volume and can fade in. Stop fades
 * out, then stops and frees the emitter's current instance. Fades use unscaled time, so they keep
 * running while the game is paused.
 */
using System.Collections;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(StudioEventEmitter))]
public class BGMBase : MonoBehaviour
{
    private StudioEventEmitter _studioEventEmitter;

    /// <summary>
    /// Found on first use and cached.
    /// </summary>
    public StudioEventEmitter studioEventEmitter
    {
        get
        {
            if (_studioEventEmitter == null)
            {
                _studioEventEmitter = GetComponent<StudioEventEmitter>();
            }

            return _studioEventEmitter;
        }
        set { _studioEventEmitter = value; }
    }

    private bool _isPlay;

    public void Play(float _fadeInTime = 0)
    {
        if (_isPlay == true)
        {
            return;
        }

        _isPlay = true;
        // A fade-out still running from Stop would stop and release the restarted music.
        StopAllCoroutines();
        // 开始播放
        studioEventEmitter.Play();
        // Full volume undoes any fade-out left on the instance, and FadeIn reads this 1 as its
        // target.
        studioEventEmitter.EventInstance.setVolume(1f);

        if (_fadeInTime > 0)
        {
            StartCoroutine(FadeIn(_fadeInTime));
        }
    }

    public void Stop(float _fadeOutTime = 0.5f)
    {
        if (_isPlay == false)
        {
            return;
        }

        _isPlay = false;

        StartCoroutine(FadeOutAndStop(studioEventEmitter.EventInstance, _fadeOutTime));
    }

    /// <summary>
    /// Raises the volume from 0 to the volume read at the start. Example: a 2 s fade toward 1 is at
    /// 0.5 after 1 s.
    /// </summary>
    public IEnumerator FadeIn(float fadeInTime)
    {
        EventInstance eventInstance = studioEventEmitter.EventInstance;
        float startVolume;
        eventInstance.getVolume(out startVolume);

        float elapsed = 0f;
        // 逐渐提升音量
        while (elapsed < fadeInTime)
        {
            elapsed += Time.unscaledDeltaTime;
            float newVolume = Mathf.Lerp(0, startVolume, elapsed / fadeInTime);
            eventInstance.setVolume(newVolume);
            yield return null;
        }
    }

    private IEnumerator FadeOutAndStop(EventInstance eventInstance, float fadeOutTime)
    {
        float startVolume;
        eventInstance.getVolume(out startVolume);

        float elapsed = 0f;
        // 逐渐降低音量
        while (elapsed < fadeOutTime)
        {
            elapsed += Time.unscaledDeltaTime;
            float newVolume = Mathf.Lerp(startVolume, 0, elapsed / fadeOutTime);
            eventInstance.setVolume(newVolume);
            yield return null;
        }

        // 停止音效
        eventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        // 释放音效实例
        eventInstance.release();
    }
}
