/*
 * Tests for AudioManager, BGMBase, FmodDataManager and the settings menu's control sounds. Each
 * test drives audio through console commands (Host.Run), FSM actions (Program.RunFsm) or direct
 * calls, and lets time pass with UnityHost.Run. Results are read from three places: the count of
 * "[FMOD] start" log lines, FmodHost's list of playing paths and instance counts, and the bus
 * volumes. Every test begins with TestScene.Start, so no state is shared between tests through
 * these helpers.
 */
using System.Linq;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 9 to 16: sounds through AudioManager, BGMBase, FmodDataManager and the control sounds.</summary>
public class AudioTests
{
    /// <summary>
    /// The trailing space stops a path from also matching longer paths that begin with it.
    /// </summary>
    private static int Starts(string path) => UnityHost.Logs.Count(l => l.StartsWith("[FMOD] start " + path + " "));

    private static bool Playing(string path) => FmodHost.Playing.Contains(path);

    private static float Volume(string bus)
    {
        // The volume comes back through the out parameter, and the call's result is ignored.
        RuntimeManager.GetBus(bus).getVolume(out float volume);
        return volume;
    }

    [Fact]
    public void OneShotIsSkippedWhenRepeatedCloseByUnlessTheCheckIsOff()
    {
        TestScene.Start();
        Host.Run("send SoundAnimator PlayFmodEvent SE_Hit");
        // A second identical one-shot in the same frame is skipped, so only one start is logged.
        Host.Run("send SoundAnimator PlayFmodEvent SE_Hit");
        Assert.Equal(1, Starts("event:/SE/Hit"));
        // The loop variant skips the repeat check and starts the event again, bringing the count
        // to 2.
        Host.Run("send SoundAnimator PlayFmodLoopEvent SE_Hit");
        Assert.Equal(2, Starts("event:/SE/Hit"));

        AudioManager audio = AudioManager.Instance;
        audio.PlayOneShot(FMOD_EVENTS.SE_Hit, new Vector3(5, 0, 0));
        audio.PlayOneShot(FMOD_EVENTS.SE_Hit, new Vector3(3, 1, 0), 0.5f);
        audio.PlayOneShot(FMOD_EVENTS.SE_Hit, new Vector3(3, 1, 0), -1, 0);
        audio.PlayOneShot(FMOD_EVENTS.SE_Hit, new Vector3(3, 1, 0));
        // Three of these four calls start a sound, raising the count from 2 to 5.
        Assert.Equal(5, Starts("event:/SE/Hit"));
        UnityHost.Run(0.1f);
        // After 0.1 seconds the same event near the same spot starts again, while FMOD_EVENTS.None
        // starts nothing: 5 to 6.
        audio.PlayOneShot(FMOD_EVENTS.SE_Hit, new Vector3(3, 0, 0));
        audio.PlayOneShot(FMOD_EVENTS.None, Vector3.zero);
        Assert.Equal(6, Starts("event:/SE/Hit"));
        // A replaySize of 0 turns the repeat check off, so the event starts at once: 7.
        Program.RunFsm(new[] { "PlayMakerFmod", "fmodEvent=SE_Hit", "replaySize=0" });
        Assert.Equal(7, Starts("event:/SE/Hit"));

        Host.Run("send SoundMultiAnimator PlayFmodEvent");
        Assert.Equal(1, Starts("event:/SE/Step"));
        GameScene.Current.soundMultiAnimator.GetComponent<AnimatorMultiFmodEvent>().nowIndex = 5;
        UnityHost.Run(0.1f);
        Host.Run("send SoundMultiAnimator PlayFmodEvent");
        // A nowIndex of 5, past the end of the event list, is reset to 0, and the step sound still
        // plays.
        Assert.Equal(0, GameScene.Current.soundMultiAnimator.GetComponent<AnimatorMultiFmodEvent>().nowIndex);
        Assert.Equal(2, Starts("event:/SE/Step"));
    }

    [Fact]
    public void PoolMakesTenUpFrontRefusesPastTwentyAndTakesStoppedInstancesBack()
    {
        TestScene.Start();
        AudioManager audio = AudioManager.Instance;
        GUID hit = RuntimeManager.PathToGUID("event:/SE/Hit");
        AudioManager.EventInstancePool pool = AudioManager.GetPool(hit);
        // The pool creates 10 instances of the event as soon as the scene starts.
        Assert.Equal(10, FmodHost.InstanceCount("event:/SE/Hit"));

        EventInstance[] played = Enumerable.Range(0, 21).Select(i => audio.PlayOneShotUI(hit, Vector3.zero)).ToArray();
        // Of 21 requests, 20 get a valid instance and the 21st gets an invalid one, so the pool
        // stops at 20.
        Assert.Equal(20, played.Count(i => i.isValid()));
        Assert.False(played[20].isValid());
        Assert.Equal(20, FmodHost.Playing.Count(p => p == "event:/SE/Hit"));
        played[0].getProperty(EVENT_PROPERTY.MAXIMUM_DISTANCE, out float max);
        // Each pooled instance gets AudioManager.maxDistance as its maximum distance.
        Assert.Equal(AudioManager.maxDistance, max);

        UnityHost.Run(0.4f);
        Assert.False(Playing("event:/SE/Hit"));
        Assert.True(pool.CanGetInstance());
        Assert.True(audio.PlayOneShotUI(hit, Vector3.zero).isValid());
        Assert.Equal(20, pool.nowNumber);
        // After 0.4 seconds the one-shots have stopped and the pool hands one out again. nowNumber
        // and the instance count both stay at 20, so stopped instances are reused instead of new
        // ones being created.
        Assert.Equal(20, FmodHost.InstanceCount("event:/SE/Hit"));
    }

    [Fact]
    public void UiOneShotsAndDialogVoicePlayStopAndCheck()
    {
        TestScene.Start();
        AudioManager audio = AudioManager.Instance;
        Program.RunFsm(new[] { "PlayMakerFmod", "fmodEvent=UI_Open", "UIUse=true" });
        Program.RunFsm(new[] { "PlayMakerFmod", "fmodEvent=UI_Open", "UIUse=true" });
        Host.Run("audio PlayOneShotUI event:/UI/Click 0,0,0 0.5");
        // UI one-shots skip the repeat check, so both opens start.
        Assert.Equal(2, Starts("event:/UI/Open"));
        Assert.Equal(1, Starts("event:/UI/Click"));
        Assert.False(audio.CheckDialogSoundIsPlaying());

        Host.Run("audio PlayDialogSound event:/Voice/Line01 0,0,0");
        Assert.True(audio.CheckDialogSoundIsPlaying());
        Host.Run("audio StopDialogSound");
        Assert.False(audio.CheckDialogSoundIsPlaying());
        Host.Run("audio PlayDialogSound event:/Voice/Line03 0,0,0");
        UnityHost.Run(1f);
        // Line03 ends within one second on its own, and the dialog check then reports false.
        Assert.False(audio.CheckDialogSoundIsPlaying());

        // An event missing from the banks is an FMOD error, and nothing plays.
        Host.Run("audio PlayOneShotUI event:/UI/Missing 0,0,0");
        Assert.Contains(UnityHost.Logs, l => l.Contains("Event not found: event:/UI/Missing"));
        Assert.False(Playing("event:/UI/Missing"));
    }

    [Fact]
    public void TimedLoopExtendsOnlyByLongerTimeAndFadesOutAndFollowedLoopTracksItsObject()
    {
        TestScene.Start();
        Host.Run("audio PlayLoopSoundByTime event:/SE/Rain 1");
        // A 0.5-second request while 1 second remains does not shorten the sound.
        Host.Run("audio PlayLoopSoundByTime event:/SE/Rain 0.5");
        UnityHost.Run(0.9f);
        // At 0.9 seconds only 0.1 seconds remain, so the longer 0.5 seconds applies and moves the
        // end to 1.4 seconds.
        Host.Run("audio PlayLoopSoundByTime event:/SE/Rain 0.5");
        UnityHost.Run(0.6f);
        // At 1.5 seconds the sound is still playing during its fade-out. By 2.0 seconds it has
        // stopped, after one start, and its instance is released.
        Assert.True(Playing("event:/SE/Rain"));
        UnityHost.Run(0.5f);
        Assert.False(Playing("event:/SE/Rain"));
        Assert.Equal(1, Starts("event:/SE/Rain"));
        Assert.Equal(0, FmodHost.InstanceCount("event:/SE/Rain"));

        Host.Run("audio PlayLoopSoundByTime event:/SE/Wind 10");
        Host.Run("audio StopLoopSoundByTime event:/SE/Wind");
        UnityHost.Run(0.6f);
        // An explicit stop fades the sound out within 0.6 seconds.
        Assert.False(Playing("event:/SE/Wind"));

        EventInstance follow = AudioManager.Instance.PlayLoopSound(RuntimeManager.PathToEventReference("event:/SE/Wind"), GameScene.Current.soundAnimator);
        Host.Run("move SoundAnimator 1,2,3");
        follow.get3DAttributes(out ATTRIBUTES_3D at);
        // A loop tied to an object takes that object's position after the object moves.
        Assert.Equal((1f, 2f, 3f), (at.position.x, at.position.y, at.position.z));
        AudioManager.Instance.StopSoundWithFadeOut(follow, 0);
        // A fade time of 0 stops and releases the instance at once.
        Assert.False(follow.isValid());
        Assert.False(Playing("event:/SE/Wind"));
    }

    [Fact]
    public void EffectBusFadesWhilePausedAndBgmBusRampsAtAQuarterRate()
    {
        TestScene.Start();
        Host.Run("timescale 0");
        UnityHost.Run(0.5f);
        // With time scale 0 the effect bus falls to about half in 0.5 seconds and to 0 by 1.1
        // seconds, a fade of about 1 second. The game music bus keeps 1.
        Assert.InRange(Volume("bus:/Effect"), 0.45f, 0.55f);
        UnityHost.Run(0.6f);
        Assert.Equal(0f, Volume("bus:/Effect"));
        Assert.Equal(1f, Volume("bus:/BGM/Game"));
        Host.Run("timescale 1");
        UnityHost.Run(1.1f);
        Assert.Equal(1f, Volume("bus:/Effect"));

        Host.Run("audio SetBGMGameBusVolume 0.5");
        UnityHost.Run(1f);
        // The music bus moves at a quarter of that rate, 0.25 per second. From 1 to 0.5 it reads
        // about 0.75 after 1 second and reaches 0.5 after about 2.
        Assert.InRange(Volume("bus:/BGM/Game"), 0.74f, 0.77f);
        UnityHost.Run(1.1f);
        Assert.Equal(0.5f, Volume("bus:/BGM/Game"));
        Host.Run("audio SetEffectGameBusVolume 0.2 true");
        // With the second argument true, the volume is set at once and only on that bus: its child
        // bus Other keeps 1.
        Assert.Equal(0.2f, Volume("bus:/Effect"));
        Assert.Equal(1f, Volume("bus:/Effect/Other"));
    }

    [Fact]
    public void PlayBgmPlaysOneIndexAndFadesTheOthersAndStopAllStopsAll()
    {
        TestScene.Start();
        Program.RunFsm(new[] { "PlayMakerFmodBGMPlay", "BGMIndex=1" });
        // Index 1 plays the game music and nothing else from the BGM folder.
        Assert.Equal(new[] { "event:/BGM/Game" }, FmodHost.Playing.Where(p => p.StartsWith("event:/BGM")));
        Host.Run("audio PlayBGM 0");
        // Right after switching to index 0, the old music is still fading. After 0.6 seconds only
        // the title music plays.
        Assert.True(Playing("event:/BGM/Game"));
        UnityHost.Run(0.6f);
        Assert.Equal(new[] { "event:/BGM/Title" }, FmodHost.Playing.Where(p => p.StartsWith("event:/BGM")));

        Program.RunFsm(new[] { "PlayMakerFmodBGMStopAll" });
        UnityHost.Run(0.6f);
        Assert.DoesNotContain(FmodHost.Playing, p => p.StartsWith("event:/BGM"));
        Host.Run("audio PlayBGM 0");
        // After StopAll has faded everything out, playing index 0 starts the title music a second
        // time.
        Assert.Equal(2, Starts("event:/BGM/Title"));

        // Played again while its fade-out runs, the music keeps playing.
        Program.RunFsm(new[] { "PlayMakerFmodBGMStopAll" });
        Host.Run("audio PlayBGM 0");
        UnityHost.Run(0.6f);
        Assert.True(Playing("event:/BGM/Title"));
    }

    [Fact]
    public void SnapshotsStartAndStopAsSetAndARepeatDoesNothing()
    {
        TestScene.Start();
        Program.RunFsm(new[] { "PlayMakerFmodSetSnapshots", "_snapshotType=UI" });
        Program.RunFsm(new[] { "PlayMakerFmodSetSnapshots", "_snapshotType=UI" });
        // Setting the same snapshot twice starts it only once.
        Assert.Equal(1, Starts("snapshot:/UI"));
        Assert.True(Playing("snapshot:/UI"));
        Host.Run("audio SetSnapshots GameSex");
        Assert.Equal(new[] { "snapshot:/GameSex" }, FmodHost.Playing);
        Host.Run("audio SetSnapshots Base");
        // GameSex replaces UI, and Base stops every snapshot, leaving nothing playing.
        Assert.Empty(FmodHost.Playing);
    }

    [Fact]
    public void EventTableLooksUpFirstEntryAndByIndexReordersAndCreates()
    {
        TestScene.Start();
        FmodDataManager table = AudioManager.Instance.fmodDataManager;
        Assert.Equal("event:/SE/Hit", table.GetBaseReinforceData(FMOD_EVENTS.SE_Hit).eventReference.Path);
        // The table holds two SE_Hit entries. A lookup returns the first one and a duplicate-key
        // message is logged.
        Assert.Contains(UnityHost.Logs, l => l.Contains("ReinforceDataMap has same key : SE_Hit"));
        Assert.Equal(FMOD_EVENTS.UI_Hover, table.GetBaseReinforceData(1).type);
        Assert.Null(table.GetBaseReinforceData(9));
        // Index 9 and -1 are outside the table and return null, as does FMOD_EVENTS.None, which
        // has no entry yet.
        Assert.Null(table.GetBaseReinforceData(-1));
        Assert.Null(table.GetBaseReinforceData(FMOD_EVENTS.None));

        table.CreateAllFmodData();
        // CreateAllFmodData adds an entry for None, grows the table to 10 entries and leaves no
        // Null entry.
        Assert.Equal(10, table.GetBaseReinforceDatas().Length);
        Assert.NotNull(table.GetBaseReinforceData(FMOD_EVENTS.None));
        Assert.DoesNotContain(table.GetBaseReinforceDatas(), d => d.type == FMOD_EVENTS.Null);

        table.RearrangeAllFmodData();
        FMODData[] sorted = table.GetBaseReinforceDatas();
        // The swaps leave the duplicate last, but not the one that was last before.
        Assert.Equal(Enumerable.Range(0, 9).Cast<FMOD_EVENTS>().Append(FMOD_EVENTS.SE_Hit), sorted.Select(d => d.type));
        // After sorting, index 6 holds the Step entry and the duplicate Hit entry sits at 9.
        Assert.Equal(new[] { "event:/SE/Step", "event:/SE/Hit" }, new[] { sorted[6], sorted[9] }.Select(d => d.eventReference.Path));
    }

    [Fact]
    public void ControlsSoundWhenUsedAreSilentWhileMutedAndTogglesOnlySoundSwitchingOn()
    {
        TestScene.Start();
        Program.Find("SettingMenu").GetComponent<SettingMenu>().OnSetting(true);
        UnityHost.Frame();
        // Opening the settings plays one hover sound for the control that gets the first
        // selection.
        Assert.Equal(1, Starts("event:/UI/Hover"));
        Pointer.Enter(Program.Find("SliderAll"));
        Pointer.Enter(Program.Find("FPS30Toggle"));
        // Pointer entry on two controls adds two hovers: 3.
        Assert.Equal(3, Starts("event:/UI/Hover"));

        Program.Find("FPS30Toggle").GetComponent<Toggle>().isOn = true;
        Program.Find("FullscreenToggle").GetComponent<Toggle>().isOn = false;
        Program.Find("SliderAll").GetComponent<Slider>().value = 0.5f;
        TMP_Dropdown resolution = Program.Find("ResolutionDropdown").GetComponent<TMP_Dropdown>();
        resolution.value = resolution.value == 0 ? 1 : 0;
        // FPS30 on, the slider and the dropdown; turning fullscreen off is silent itself but refills
        // the resolution dropdown, whose value change sounds too.
        Assert.Equal(4, Starts("event:/UI/Click"));

        foreach (SoundEffectsBase sound in Program.Find("SettingMenu").GetComponentsInChildren<SoundEffectsBase>(true))
        {
            // Every sound component in the menu, including inactive ones, is switched off.
            sound.SetActive(false);
        }
        Program.Find("FPS60Toggle").GetComponent<Toggle>().isOn = true;
        Pointer.Click(Program.Find("SettingClose"));
        // While they are off, turning FPS60 on and clicking close make no click sound.
        Assert.Equal(4, Starts("event:/UI/Click"));
        Program.Find("SliderAll").GetComponent<Slider>().value = 0.7f;
        // After the menu is closed, the slider's change sounds again: 4 to 5.
        Assert.Equal(5, Starts("event:/UI/Click"));
    }
}
