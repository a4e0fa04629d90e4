/*
 * Central FMOD sound service, kept as one persistent singleton. Event instances are pooled per
 * event GUID in a static dictionary that GetPool fills lazily. Each play takes an instance from
 * its pool and starts it, and a coroutine polls it every frame until it stops, then hands it back.
 * 3D one-shots are skipped when the same event played close by a moment ago, using the soundInfos
 * list that the same coroutine trims. Update eases the effect and BGM bus volumes toward their
 * targets and counts down timed loop sounds held in two parallel lists. BGM tracks and two mixer
 * snapshots are switched here too.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using Unity.Mathematics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Static attenuation range written onto every instance handed out by
    /// EventInstancePool.GetEventInstance.
    /// </summary>
    public static float minDistance = 6f;
    public static float maxDistance = 25f;
    /// <summary>
    /// Defaults for the duplicate check in PlayOneShot, used when the caller passes -1: the radius
    /// in world units and the time window in seconds.
    /// </summary>
    public float baseSize = 2f;
    public float baseTime = 0.1f;

    /// <summary>
    /// Handle of the latest dialog sound; StopDialogSound and CheckDialogSoundIsPlaying act only on
    /// this handle.
    /// </summary>
    private EventInstance eventInstanceDialog;

    private Bus effectGameBus;
    private Bus BGMGameBus;

    public FmodDataManager fmodDataManager;

    public BGMBase[] BGMAll = new BGMBase[0];
    /// <summary>
    /// Static, so one pool per event GUID is shared by every caller and outlives scene loads.
    /// </summary>
    public static Dictionary<GUID, EventInstancePool> EventInstancePoolDict = new Dictionary<GUID, EventInstancePool>();

    /// <summary>
    /// Holds idle instances of one event in a queue. nowNumber counts every instance this pool has
    /// created and is never lowered, so CanGetInstance refuses once maxSize have been created and
    /// none is idle. Example with GetPool's sizes: Init makes 10, and ten more requests while all
    /// are busy create instances 11 to 20. A 21st request with the queue still empty is refused.
    /// </summary>
    [System.Serializable]
    public class EventInstancePool
    {
        public GUID eventGuid;
        public int initialSize;
        public int maxSize;

        public int nowNumber;

        Queue<EventInstance> eventInstancePool = new Queue<EventInstance>();

        public void Init()
        {
            for (int i = 0; i < initialSize; i++)
            {
                EventInstance instance = RuntimeManager.CreateInstance(eventGuid);
                // Placeholder position; GetEventInstance overwrites it with the real one before
                // use.
                instance.set3DAttributes(RuntimeUtils.To3DAttributes(Vector3.up));
                eventInstancePool.Enqueue(instance);
                nowNumber++;
            }
        }

        public bool CanGetInstance()
        {
            if (eventInstancePool.Count == 0 && nowNumber == (maxSize))
            {
                return false;
            }

            return true;
        }

        public EventInstance GetEventInstance(Vector3 position)
        {
            if (eventInstancePool.Count > 0)
            {
                // Reused instance: position and attenuation are set anew because the previous user
                // may have left other values.
                EventInstance eventInstance = eventInstancePool.Dequeue();
                eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
                //判断原始资源
                eventInstance.setProperty(EVENT_PROPERTY.MINIMUM_DISTANCE, minDistance);
                eventInstance.setProperty(EVENT_PROPERTY.MAXIMUM_DISTANCE, maxDistance);

                return eventInstance;
            }
            else
            {
                // New instance when none is idle. This branch does not check maxSize itself, so
                // callers must ask CanGetInstance first, as every caller here does.
                EventInstance eventInstance = RuntimeManager.CreateInstance(eventGuid);

                nowNumber++;

                eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(position));

                //循环多个就会衰减，因为这个
                eventInstance.setProperty(EVENT_PROPERTY.MINIMUM_DISTANCE, minDistance);
                eventInstance.setProperty(EVENT_PROPERTY.MAXIMUM_DISTANCE, maxDistance);

                return eventInstance;
            }
        }

        public void ReleaseEventInstance(EventInstance eventInstance)
        {
            // Stopping and restoring pitch and volume to 1 makes a reused instance start from
            // defaults.
            if (eventInstancePool.Count < maxSize)
            {
                // 重置EventInstance
                eventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                eventInstance.setPitch(1f); // 重置音调为1
                eventInstance.setVolume(1f); // 重置音量为1
                eventInstancePool.Enqueue(eventInstance);
            }
            else
            {
                // An instance beyond the queue limit is freed in FMOD instead of kept.
                eventInstance.release();
            }
        }
    }

    /// <summary>
    /// Record of a 3D one-shot that is still playing: its event GUID, position and start time, read
    /// by PlayOneShot's duplicate check.
    /// </summary>
    [System.Serializable]
    public class SoundInfo
    {
        public GUID GUID;
        public Vector3 position;

        public float currentTime;
    }

    /// <summary>
    /// Current snapshot state; SetSnapshots compares against it to ignore a request for the state
    /// already active.
    /// </summary>
    public SNAPSHOT_TYPE snapshotType;

    public EventReference SnapshotGameSex;
    public EventReference SnapshotUI;
    private EventInstance SnapshotGameSexInstance;
    private EventInstance SnapshotUIInstance;

    private static AudioManager _instance;

    /// <summary>
    /// Null until the first manager's Awake runs.
    /// </summary>
    public static AudioManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A second manager destroys its own GameObject. The first stays across scene loads and
        // creates the two snapshot instances once; they do not sound until SetSnapshots starts
        // them.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            soundInfos = new List<SoundInfo>(400);
            DontDestroyOnLoad(gameObject);
            _instance = this;

            //初始化
            SnapshotGameSexInstance = RuntimeManager.CreateInstance(SnapshotGameSex);
            SnapshotUIInstance = RuntimeManager.CreateInstance(SnapshotUI);
        }
    }

    void Start()
    {
        effectGameBus = RuntimeManager.GetBus("bus:/Effect");
        BGMGameBus = RuntimeManager.GetBus("bus:/BGM/Game");
    }

    /// <summary>
    /// Target that EffectGameBusUpdata eases the effect bus toward.
    /// </summary>
    float maxEffectGameBusVolume = 1;

    /// <summary>
    /// Sets the target volume. With isQuick the bus jumps to it at once; otherwise Update moves it
    /// there at 1 unit per real-time second.
    /// </summary>
    public void SetEffectGameBusVolume(float _maxValume, bool isQuick = false)
    {
        maxEffectGameBusVolume = _maxValume;
        if (isQuick == true)
        {
            effectGameBusVolume = maxEffectGameBusVolume;
            effectGameBus.setVolume(effectGameBusVolume);
        }
    }

    float maxBGMGameBusVolume = 1;

    public void SetBGMGameBusVolume(float _maxValume, bool isQuick = false)
    {
        maxBGMGameBusVolume = _maxValume;
        if (isQuick == true)
        {
            BGMGameBusVolume = maxBGMGameBusVolume;
            BGMGameBus.setVolume(BGMGameBusVolume);
        }
    }

    float effectGameBusVolume;

    /// <summary>
    /// Reads the bus volume each frame, so changes made elsewhere are picked up. While timeScale is
    /// 0, effects fade to silence; this uses unscaled time, so the fade still runs during a pause.
    /// Otherwise the volume moves toward the target and is clamped so it cannot overshoot. Example:
    /// target 0.8, volume 0.2, frame 0.016 s gives 0.216; the target is reached after about 0.6 s.
    /// </summary>
    void EffectGameBusUpdata()
    {
        effectGameBus.getVolume(out effectGameBusVolume);

        if (Time.timeScale == 0)
        {
            if (effectGameBusVolume != 0)
            {
                effectGameBusVolume -= Time.unscaledDeltaTime;
                if (effectGameBusVolume < 0)
                {
                    effectGameBusVolume = 0;
                }

                effectGameBus.setVolume(effectGameBusVolume);
            }
        }
        else
        {
            if (effectGameBusVolume != maxEffectGameBusVolume)
            {
                if (effectGameBusVolume < maxEffectGameBusVolume)
                {
                    effectGameBusVolume += Time.unscaledDeltaTime;
                    if (effectGameBusVolume > maxEffectGameBusVolume)
                    {
                        effectGameBusVolume = maxEffectGameBusVolume;
                    }
                }
                else
                {
                    effectGameBusVolume -= Time.unscaledDeltaTime;
                    if (effectGameBusVolume < maxEffectGameBusVolume)
                    {
                        effectGameBusVolume = maxEffectGameBusVolume;
                    }
                }

                effectGameBus.setVolume(effectGameBusVolume);
            }
        }
    }

    float BGMGameBusVolume;

    /// <summary>
    /// Same easing as the effect bus but at a quarter of the speed (0.25 per second), and it
    /// ignores timeScale. Example: going from 1 to 0 takes 4 real seconds.
    /// </summary>
    void BGMGameBusUpdate()
    {
        BGMGameBus.getVolume(out BGMGameBusVolume);
        if (BGMGameBusVolume != maxBGMGameBusVolume)
        {
            if (BGMGameBusVolume < maxBGMGameBusVolume)
            {
                BGMGameBusVolume += Time.unscaledDeltaTime / 4;
                if (BGMGameBusVolume > maxBGMGameBusVolume)
                {
                    BGMGameBusVolume = maxBGMGameBusVolume;
                }
            }
            else
            {
                BGMGameBusVolume -= Time.unscaledDeltaTime / 4;
                if (BGMGameBusVolume < maxBGMGameBusVolume)
                {
                    BGMGameBusVolume = maxBGMGameBusVolume;
                }
            }

            BGMGameBus.setVolume(BGMGameBusVolume);
        }
    }

    public void Update()
    {
        //总音效控制
        EffectGameBusUpdata();
        //BGM声音控制
        BGMGameBusUpdate();

        //处理计时
        for (int i = 0; i < eventInstancesTimeList.Count; i++)
        {
            // Loop timers use scaled time, so they stop counting while the game is paused.
            eventInstancesTimeList[i] -= Time.deltaTime;
            if (eventInstancesTimeList[i] <= 0)
            {
                // Both lists are cut at the same index, and the loop entry is read before its own
                // removal. The i-- keeps the element that shifts into slot i from being skipped.
                // FadeOutAndStop later tries to remove this instance from the list again and finds
                // nothing.
                eventInstancesTimeList.RemoveAt(i);
                StopSoundWithFadeOut(eventInstancesLoopList[i], 0.5f);
                eventInstancesLoopList.RemoveAt(i);
                i--;
            }
        }
    }

    //BGM控制
    public void PlayBGM(int ID)
    {
        // The track at index ID plays and every other track stops; an ID outside the array stops
        // all. BGMBase ignores Play on a track that is already playing, so the current track is
        // not restarted.
        for (int i = 0; i < BGMAll.Length; i++)
        {
            //如果是自己就播放
            if (i == ID)
            {
                BGMAll[i].Play();
            }
            else
            {
                BGMAll[i].Stop();
            }
        }
    }

    public void StopAllBGM()
    {
        for (int i = 0; i < BGMAll.Length; i++)
        {
            BGMAll[i].Stop();
        }
    }

    /// <summary>
    /// 如果关卡内播放声音的话，默认就给3D音效，如果UI播放UI接口
    /// </summary>
    public void PlayOneShot(FMOD_EVENTS eventType, Vector3 position, float _baseSize = -1, float _baseTime = -1)
    {
        // None means no sound; any other value is resolved to its event reference through
        // fmodDataManager.
        if (eventType == FMOD_EVENTS.None)
        {
            return;
        }

        PlayOneShot(fmodDataManager.GetBaseReinforceData(eventType).eventReference, position, _baseSize, _baseTime);
    }

    /// <summary>
    /// A size or time of -1 means the component defaults. Passing 0 turns the duplicate check off,
    /// since neither a distance nor the time since a recorded play can be below 0.
    /// </summary>
    public void PlayOneShot(EventReference eventReference, Vector3 position, float _baseSize = -1, float _baseTime = -1)
    {
        if (eventReference.IsNull == true)
        {
            return;
        }

        float time = Time.time;

        if (_baseSize == -1)
        {
            _baseSize = baseSize;
        }

        if (_baseTime == -1)
        {
            _baseTime = baseTime;
        }

        // Duplicate check: skip when the same event is still playing, started less than _baseTime
        // ago, and lies closer than _baseSize. Example with the defaults 2 and 0.1: the same event
        // 1 unit away 0.05 s later is skipped; 3 units away it plays.
        for (int i = 0; i < soundInfos.Count; i++)
        {
            if (soundInfos[i].GUID == eventReference.Guid)
            {
                if (time - soundInfos[i].currentTime < _baseTime && math.distance(soundInfos[i].position, position) < _baseSize)
                {
                    return;
                }
            }
        }

        EventInstancePool pool = GetPool(eventReference.Guid);
        // When the pool is exhausted the sound is dropped without notice.
        if (pool.CanGetInstance() == true)
        {
            EventInstance eventInstance = pool.GetEventInstance(position);
            // A reused instance may carry an old volume, so it is set to full here.
            eventInstance.setVolume(1f);
            eventInstance.start();
            SoundInfo soundInfo = new SoundInfo()
            {
                GUID = eventReference.Guid,
                position = position,
                currentTime = time
            };
            // The record is removed by WaitForPlaybackToEnd when the sound stops, so the list
            // holds only sounds still playing.
            soundInfos.Add(soundInfo);

            StartCoroutine(WaitForPlaybackToEnd(eventInstance, pool, soundInfo));
        }
    }

    /// <summary>
    /// UI plays have no duplicate check and leave no soundInfos record; the volume is passed on to
    /// the instance.
    /// </summary>
    public void PlayOneShotUI(FMOD_EVENTS eventType, Vector3 position, float volume = 1)
    {
        if (eventType == FMOD_EVENTS.None)
        {
            return;
        }

        PlayOneShotUI(fmodDataManager.GetBaseReinforceData(eventType).eventReference, position, volume);
    }

    public EventInstance PlayOneShotUI(EventReference eventReference, Vector3 position, float volume = 1)
    {
        if (eventReference.IsNull == true)
        {
            // An empty handle signals that nothing was played.
            return new EventInstance();
        }

        return PlayOneShotUI(eventReference.Guid, position, volume);
    }

    /// <summary>
    /// The returned instance goes back to its pool once it stops and can then be handed to another
    /// sound.
    /// </summary>
    public EventInstance PlayOneShotUI(GUID _GUID, Vector3 position, float volume = 1)
    {
        if (_GUID.IsNull == true)
        {
            return new EventInstance();
        }

        EventInstancePool pool = GetPool(_GUID);
        if (pool.CanGetInstance() == true)
        {
            EventInstance eventInstance = pool.GetEventInstance(position);
            eventInstance.setVolume(volume);
            eventInstance.start();
            StartCoroutine(WaitForPlaybackToEnd(eventInstance, pool, null));

            return eventInstance;
        }

        return new EventInstance();
    }

    /// <summary>
    /// Stores the instance in eventInstanceDialog and overwrites the previous handle; the previous
    /// dialog keeps playing.
    /// </summary>
    public void PlayDialogSound(EventReference eventReference, Vector3 position, float volume = 1)
    {
        if (eventReference.IsNull == true)
        {
            return;
        }

        EventInstancePool pool = GetPool(eventReference.Guid);
        if (pool.CanGetInstance() == true)
        {
            eventInstanceDialog = pool.GetEventInstance(position);
            eventInstanceDialog.setVolume(volume);
            eventInstanceDialog.start();
            StartCoroutine(WaitForPlaybackToEnd(eventInstanceDialog, pool, null));
        }
    }

    /// <summary>
    /// An immediate stop; WaitForPlaybackToEnd then sees STOPPED and returns the instance to its
    /// pool.
    /// </summary>
    public void StopDialogSound()
    {
        Debug.Log("StopDialogSound");
        FMOD.Studio.PLAYBACK_STATE pLAYBACK_STATE = FMOD.Studio.PLAYBACK_STATE.STOPPED;
        eventInstanceDialog.getPlaybackState(out pLAYBACK_STATE);
        if (pLAYBACK_STATE != FMOD.Studio.PLAYBACK_STATE.STOPPED)
        {
            eventInstanceDialog.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    public bool CheckDialogSoundIsPlaying()
    {
        Debug.Log("CheckDialogSoundIsPlaying");
        FMOD.Studio.PLAYBACK_STATE pLAYBACK_STATE = FMOD.Studio.PLAYBACK_STATE.STOPPED;
        eventInstanceDialog.getPlaybackState(out pLAYBACK_STATE);
        if (pLAYBACK_STATE != FMOD.Studio.PLAYBACK_STATE.STOPPED)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The first request for a GUID builds a pool with 10 instances made up front and a cap of 20;
    /// later requests get that same pool.
    /// </summary>
    public static EventInstancePool GetPool(GUID guid)
    {
        if (EventInstancePoolDict.ContainsKey(guid))
        {
            return EventInstancePoolDict[guid];
        }
        else
        {
            EventInstancePool eventInstancePool = new EventInstancePool();
            eventInstancePool.eventGuid = guid;
            eventInstancePool.initialSize = 10;
            eventInstancePool.maxSize = 20;
            eventInstancePool.Init();
            EventInstancePoolDict.Add(guid, eventInstancePool);
            return eventInstancePool;
        }
    }

    [SerializeField]
    protected List<SoundInfo> soundInfos = new List<SoundInfo>();

    /// <summary>
    /// Polls the playback state once per frame, then returns the instance to its pool and drops its
    /// duplicate-check record; UI and dialog plays pass null for the record.
    /// </summary>
    private IEnumerator WaitForPlaybackToEnd(EventInstance eventInstance, EventInstancePool pool, SoundInfo soundInfo)
    {
        PLAYBACK_STATE pLAYBACK_STATE = PLAYBACK_STATE.STOPPED;
        eventInstance.getPlaybackState(out pLAYBACK_STATE);

        while (pLAYBACK_STATE != PLAYBACK_STATE.STOPPED)
        {
            yield return null;
            eventInstance.getPlaybackState(out pLAYBACK_STATE);
        }

        pool.ReleaseEventInstance(eventInstance);

        if (soundInfo != null)
        {
            soundInfos.Remove(soundInfo);
        }
    }

    /// <summary>
    /// Parallel lists: entry i of the time list is the remaining seconds of loop instance i, so
    /// both must always be added to and removed from together.
    /// </summary>
    List<EventInstance> eventInstancesLoopList = new List<EventInstance>();
    List<float> eventInstancesTimeList = new List<float>();

    /// <summary>
    /// 播放环境音这一块
    /// </summary>
    /// <param name="eventReference"></param>
    /// <param name="_time"></param>
    public void PlayLoopSoundByTime(EventReference eventReference, float _time)
    {
        if (eventReference.IsNull == true)
        {
            return;
        }

        for (int i = 0; i < eventInstancesLoopList.Count; i++)
        {
            if (IsSameEvent(eventInstancesLoopList[i], eventReference) == true)
            {
                //没有剩余时间，刷新时间
                if (eventInstancesTimeList[i] < _time)
                {
                    eventInstancesTimeList[i] = _time;
                }

                return;
            }
        }

        EventInstance eventInstance = RuntimeManager.CreateInstance(eventReference.Guid);
        // 开始播放
        eventInstance.start();
        // 循环
        eventInstancesLoopList.Add(eventInstance);
        eventInstancesTimeList.Add(_time);
    }

    /// <summary>
    /// Stops the first matching timed loop with a 0.5 s fade; nothing happens when none matches.
    /// </summary>
    public void StopLoopSoundByTime(EventReference eventReference)
    {
        for (int i = 0; i < eventInstancesLoopList.Count; i++)
        {
            if (IsSameEvent(eventInstancesLoopList[i], eventReference) == true)
            {
                StopSoundWithFadeOut(eventInstancesLoopList[i], 0.5f);
                eventInstancesTimeList.RemoveAt(i);
                eventInstancesLoopList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// 播放环境音这一块
    /// </summary>
    /// <param name="eventReference"></param>
    /// <param name="sourceObject"></param>
    /// <returns></returns>
    public EventInstance PlayLoopSound(EventReference eventReference, GameObject sourceObject)
    {
        // The instance is not pooled and not in the timed lists, so only the caller can stop it,
        // for example with StopSoundWithFadeOut.
        EventInstance eventInstance = RuntimeManager.CreateInstance(eventReference.Guid);
        // 开始播放
        eventInstance.start();
        //位置始终和一个进行绑定
        StartCoroutine(FollowObject(eventInstance, sourceObject));
        return eventInstance;
    }

    /// <summary>
    /// 停止带有淡出效果的循环播放音效
    /// </summary>
    /// <param name="eventInstance"></param>
    /// <param name="fadeOutTime"></param>
    public void StopSoundWithFadeOut(EventInstance eventInstance, float fadeOutTime)
    {
        // A fade time of 0 or less stops and frees the instance at once.
        if (fadeOutTime > 0)
        {
            StartCoroutine(FadeOutAndStop(eventInstance, fadeOutTime));
        }
        else
        {
            eventInstancesLoopList.Remove(eventInstance);
            // 停止音效
            eventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

            // 释放音效实例
            eventInstance.release();
        }
    }

    private IEnumerator FollowObject(EventInstance eventInstance, GameObject objectToFollow)
    {
        // Follows until the instance is released or the object is deactivated or destroyed. The
        // sound then stays at its last position.
        while (eventInstance.isValid() && objectToFollow != null && objectToFollow.activeSelf)
        {
            // 更新音源位置
            eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(objectToFollow.transform.position));
            yield return null;
        }
    }

    /// <summary>
    /// Fades with scaled time, then stops and frees the instance. Example: start volume 1, fade 0.5
    /// s, frames of 0.1 s give 0.8, 0.6 and so on down to 0. Lerp clamps, so the last step lands on
    /// 0.
    /// </summary>
    private IEnumerator FadeOutAndStop(EventInstance eventInstance, float fadeOutTime)
    {
        float startVolume;
        eventInstance.getVolume(out startVolume);

        float elapsed = 0f;
        // 逐渐降低音量
        while (elapsed < fadeOutTime)
        {
            elapsed += Time.deltaTime;
            float newVolume = Mathf.Lerp(startVolume, 0, elapsed / fadeOutTime);
            eventInstance.setVolume(newVolume);
            yield return null;
        }

        eventInstancesLoopList.Remove(eventInstance);
        // 停止音效
        eventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        // 释放音效实例
        eventInstance.release();
    }

    /// <summary>
    /// Matches by the GUID of the instance's event description, so any two instances of one event
    /// count as the same.
    /// </summary>
    public bool IsSameEvent(EventInstance instance, EventReference eventRef)
    {
        // 使用 EventDescription 来获取事件的唯一ID
        EventDescription eventDescription;
        instance.getDescription(out eventDescription);

        // 获取该 EventReference 对应的 EventDescription
        GUID guid;
        eventDescription.getID(out guid);

        // 比较两个 GUID 是否相同
        if (guid == eventRef.Guid)
        {
            return true;
        }

        return false;
    }

    public void SetSnapshots(SNAPSHOT_TYPE _snapshotType)
    {
        // Base stops both snapshots, and each other state starts its own snapshot and stops the
        // other, so at most one runs at a time. ALLOWFADEOUT lets a snapshot fade out as set in
        // FMOD.
        if (snapshotType == _snapshotType)
        {
            return;
        }

        snapshotType = _snapshotType;
        switch (snapshotType)
        {
            case SNAPSHOT_TYPE.Base:
                SnapshotGameSexInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                SnapshotUIInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                break;
            case SNAPSHOT_TYPE.GameSex:
                SnapshotGameSexInstance.start();
                SnapshotUIInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                break;
            case SNAPSHOT_TYPE.UI:
                SnapshotGameSexInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                SnapshotUIInstance.start();
                break;
        }
    }
}
