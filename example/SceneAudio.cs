/*
 * Builds the scene's sound setup. BuildAudio makes an AudioManager holding the FMOD data table,
 * two snapshot references and one BGMBase per music name, plus two objects with animator-driven
 * FMOD event components. BuildAudioControls adds click and hover effects to settings controls it
 * finds by name, so it only has an effect once those controls exist. Every event reference is
 * resolved from an FMOD path with RuntimeManager.PathToEventReference.
 */
using System;
using FMODUnity;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    public AudioManager audioManager;
    public BGMBase[] bgms;
    /// <summary>Objects whose animations call the sound events (the host sends the messages).</summary>
    public GameObject soundAnimator;
    public GameObject soundMultiAnimator;

    /// <summary>AudioManager with its event table, three BGMs and the two mix snapshots.</summary>
    partial void BuildAudio()
    {
        GameObject manager = Make("AudioManager");
        // Inactive while it is filled in, so AudioManager's Awake and OnEnable run only at
        // SetActive(true) below, after fmodDataManager, the snapshots and BGMAll are set.
        manager.SetActive(false);
        audioManager = manager.AddComponent<AudioManager>();
        audioManager.fmodDataManager = LoadAsset<FmodDataManager>("FmodDataManager.json");
        audioManager.SnapshotGameSex = RuntimeManager.PathToEventReference("snapshot:/GameSex");
        audioManager.SnapshotUI = RuntimeManager.PathToEventReference("snapshot:/UI");
        // A name's index here is its index in bgms and BGMAll: Title 0, Game 1, Ending 2. Each
        // name also builds the child name and the event path, e.g. "Game" gives BGM_Game and
        // event:/BGM/Game.
        string[] music = { "Title", "Game", "Ending" };
        bgms = new BGMBase[music.Length];
        for (int i = 0; i < music.Length; i++)
        {
            GameObject bgm = Make("BGM_" + music[i], manager.transform, typeof(StudioEventEmitter));
            bgm.GetComponent<StudioEventEmitter>().EventReference = RuntimeManager.PathToEventReference("event:/BGM/" + music[i]);
            bgms[i] = bgm.AddComponent<BGMBase>();
        }
        audioManager.BGMAll = bgms;
        manager.SetActive(true);

        soundAnimator = Make("SoundAnimator", null, typeof(AnimatorFmodEvent));
        soundAnimator.transform.position = new Vector3(3, 0, 0);
        soundMultiAnimator = Make("SoundMultiAnimator", null, typeof(AnimatorMultiFmodEvent));
        // Step and Hit are appended to whatever the list already holds; only type is set, and the
        // other MultiFmodData fields keep their defaults.
        soundMultiAnimator.GetComponent<AnimatorMultiFmodEvent>().fmodEvents.AddRange(new[]
        {
            new AnimatorMultiFmodEvent.MultiFmodData { type = FMOD_EVENTS.SE_Step },
            new AnimatorMultiFmodEvent.MultiFmodData { type = FMOD_EVENTS.SE_Hit },
        });
    }

    /// <summary>Click and hover sounds on the settings menu's controls (those that are there).</summary>
    partial void BuildAudioControls()
    {
        // Pairs of object name and component type to add to that object; a repeated name would add
        // a second effect component to the same control.
        var controls = new (string name, Type sound)[]
        {
            ("LanguageDropdown", typeof(DropdownSoundEffects)), ("ResolutionDropdown", typeof(DropdownSoundEffects)),
            ("FullscreenToggle", typeof(ToggleSoundEffects)), ("FPS30Toggle", typeof(ToggleSoundEffects)),
            ("FPS60Toggle", typeof(ToggleSoundEffects)), ("FPS120Toggle", typeof(ToggleSoundEffects)),
            ("VibrationToggle", typeof(ToggleSoundEffects)), ("SliderAll", typeof(SliderSoundEffects)),
            ("SliderGame", typeof(SliderSoundEffects)), ("SliderEffect", typeof(SliderSoundEffects)),
            ("SliderVoice", typeof(SliderSoundEffects)), ("SettingClose", typeof(ButtonSoundEffects)),
        };
        // Resolved once and shared, so every listed control plays the same click and hover events.
        EventReference click = RuntimeManager.PathToEventReference("event:/UI/Click");
        EventReference hover = RuntimeManager.PathToEventReference("event:/UI/Hover");
        foreach (var (name, sound) in controls)
        {
            GameObject control = UnityHost.FindAny(name);
            // A control that is not in the scene is skipped rather than treated as an error, so
            // the list can name controls that a given settings menu lacks.
            if (control == null)
            {
                continue;
            }
            // AddComponent(Type) returns a plain Component, so both events are written through Set
            // by field name rather than through typed fields.
            Component c = control.AddComponent(sound);
            Set(c, "clickSoundEvent", click);
            Set(c, "hoverSoundEvent", hover);
        }
    }
}
