/*
 * Exercises the dialogue panel, its CG group, its standing-character slots and the dialogue data
 * asset. Each test starts from TestScene.Start and advances with UnityHost.Run or with Submit
 * presses. Track reads the animation name on one Spine track of a named figure, or null when that
 * track is empty. ActiveFigures lists the active character objects across all slot groups, in
 * group order. The PlayMaker test subscribes to the FSM's sent events to check which events the
 * dialogue action raises, in what order, and when the action finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Doublsb.Dialog;
using HutongGames.PlayMaker;
using Spine.Unity;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Jobs 18 to 21: the dialogue panel, its CG, its standing characters and the dialogue data asset.</summary>
public class DialogueTests
{
    /// <summary>
    /// Sends one command line to the host; Submit uses it to press Enter, the key that advances the
    /// dialogue in these tests.
    /// </summary>
    private static void Type(string line) => Host.Run(line);

    private static void Submit() => Type("press Keyboard/Enter");

    /// <summary>
    /// GetCurrent returns null for an empty track, and the null-conditional turns that into a null
    /// name, which the one-shot emote check relies on.
    /// </summary>
    private static string Track(string figure, int track)
    {
        return UnityHost.FindAny(figure).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(track)?.Animation.Name;
    }

    /// <summary>
    /// Flattens every slot group's characters and keeps the active ones by name, so the order
    /// follows the groups and then each group's own list.
    /// </summary>
    private static string[] ActiveFigures(GameScene scene)
    {
        return scene.charactersGroups.SelectMany(g => g.characters).Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray();
    }

    [Fact]
    public void PlayMakerDialogPlaysTitleLineByLineAndFinishesAfterPanelHides()
    {
        GameScene scene = TestScene.Start();
        // The title is given together with two event names that the action sends at different
        // points as the dialogue ends.
        Type("fsm PlayMakerDialog dialogTitle=Prologue onDialogOverCB=DIALOG_OVER onOverCB=OVER");
        Fsm fsm = UnityHost.FindAny("FsmHost").GetComponent<PlayMakerFSM>().Fsm;
        var events = new List<string>();
        // Recording each sent event lets the test check both the order of the events and that none
        // arrives early.
        fsm.EventSent += e => events.Add(e.Name);
        FsmStateAction action = fsm.States[0].Actions[0];

        // Line 1 prints a few characters at a time, with its speaker, figures and voice.
        Assert.True(scene.dialoguePanel.isShow);
        Assert.StartsWith("The lamps", scene.dialogueText.text);
        Assert.NotEqual("The lamps are lit. <b>Welcome</b> back!", scene.dialogueText.text);
        Assert.Equal("Aster", scene.dialogueName.text);
        // The speaker name is tinted with the colour stored for that character, checked here by
        // its red channel.
        Assert.Equal(0.93f, scene.dialogueName.color.r, 3);
        // Only the first two slots hold figures for this line: track 2 shows one figure and hides
        // the other.
        Assert.Equal(new[] { "Slot0_Aster", "Slot1_Mira" }, ActiveFigures(scene));
        Assert.Equal("Smile", Track("Slot0_Aster", 1));
        Assert.Equal("Show", Track("Slot0_Aster", 2));
        Assert.Equal("Hide", Track("Slot1_Mira", 2));
        Assert.True(AudioManager.Instance.CheckDialogSoundIsPlaying());

        // Submit completes the printing line; the next line waits for the panel's fade-in.
        Submit();
        Assert.Equal("The lamps are lit. <b>Welcome</b> back!", scene.dialogueText.text);
        Submit();
        Assert.Equal("Aster", scene.dialogueName.text);
        // One second covers the fade-in. After it, the next submit moves to the second speaker and
        // swaps which figure is shown.
        UnityHost.Run(1f);
        Submit();
        Assert.Equal("Mira", scene.dialogueName.text);
        Assert.Equal("Surprised", Track("Slot1_Mira", 1));
        Assert.Equal("Hide", Track("Slot0_Aster", 2));

        // On the third line the name box is hidden. FullText already holds the whole line while it
        // is still printing.
        UnityHost.Run(2f);
        Submit();
        Assert.StartsWith("A cold", scene.dialogManager.printer.FullText);
        Assert.False(UnityHost.FindAny("DialogueNameBox").activeSelf);
        // No event has been sent while lines remain.
        Assert.Empty(events);

        // After the last line: DIALOG_OVER at once, OVER and the finish once the panel has hidden.
        UnityHost.Run(2f);
        Submit();
        Assert.Equal(new[] { "DIALOG_OVER" }, events);
        Assert.False(action.Finished);
        UnityHost.Run(1f);
        Assert.Equal(new[] { "DIALOG_OVER", "OVER", "FINISHED" }, events);
        Assert.True(action.Finished);
        Assert.True(scene.dialoguePanel.isHide);
        // The dialogue voice has stopped once the dialogue has ended.
        Assert.False(AudioManager.Instance.CheckDialogSoundIsPlaying());

        // No title: nothing plays and the state moves on.
        Type("fsm PlayMakerDialog");
        Assert.True(UnityHost.FindAny("FsmHost").GetComponent<PlayMakerFSM>().Fsm.States[0].Actions[0].Finished);
    }

    [Fact]
    public void TestPlaysTestTitleAutoRunShowsCgAndItemAndEmptyTitleEndsAtOnce()
    {
        GameScene scene = TestScene.Start();
        // Sending Test to the panel plays a test title, and a tenth of a second is enough for its
        // first speaker to be set.
        Type("send DialoguePanel Test");
        UnityHost.Run(0.1f);
        Assert.Equal("Aster", scene.dialogueName.text);
        Assert.True(scene.dialoguePanel.isShow);

        // Auto-run: each line goes on a second after its text and voice have ended.
        int over = 0;
        float start = Time.unscaledTime;
        // The title played here carries a CG, so that CG shows at once, the other CG stays off,
        // and the CG plays its third action with the first line.
        scene.dialoguePanel.Play(DIALOG_TITLE_TYPE.Workshop, true, false, () => over++, null);
        Assert.True(UnityHost.FindAny("CG_Forge").activeSelf);
        Assert.False(UnityHost.FindAny("CG_Sunrise").activeSelf);
        Assert.Equal("Action_03", Track("CG_Forge", 0));
        Assert.Equal(new[] { "Slot2_Oswin" }, ActiveFigures(scene));
        // The item picture stays hidden on the first line and appears later with the item sprite
        // of a line that carries one.
        Assert.False(scene.dialogueItem.gameObject.activeSelf);
        UnityHost.Run(1.5f);
        Assert.Equal("Oswin", scene.dialogueName.text);
        Assert.Equal("Action_04", Track("CG_Forge", 0));
        // Measured from the Play call, the third speaker arrives between 2 and 2.3 s later, which
        // bounds the auto-run wait for the lines before it.
        UnityHost.RunUntil(() => scene.dialogueName.text == "Lutz", 3f);
        Assert.InRange(Time.unscaledTime - start, 2f, 2.3f);
        Assert.Equal("Item_Hammer", scene.dialogueItem.sprite.name);
        Assert.Equal("Action_05", Track("CG_Forge", 0));
        // Six more seconds reach the last line. By then the end callback has run once, and each
        // speaker's figure stays active in its own slot.
        UnityHost.Run(6f);
        Assert.Equal("Hana", scene.dialogueName.text);
        Assert.Equal(1, over);
        Assert.Equal(new[] { "Slot2_Oswin", "Slot3_Lutz", "Slot4_Hana" }, ActiveFigures(scene));

        // A title with no lines ends as soon as the panel has shown; Null plays nothing.
        scene.dialoguePanel.Play(DIALOG_TITLE_TYPE.Silence, false, false, () => over++, null);
        UnityHost.Run(1f);
        Assert.Equal(2, over);
        // Playing the empty title also clears the figures left by the previous title.
        Assert.Empty(ActiveFigures(scene));
        scene.dialoguePanel.Play(DIALOG_TITLE_TYPE.Null, false, false, () => over++, null);
        UnityHost.Run(1f);
        // The count stays at two, so no callback runs for Null.
        Assert.Equal(2, over);
    }

    [Fact]
    public void CgGroupShowsOneTypeAndControllerChainsOrLoopsActions()
    {
        GameScene scene = TestScene.Start();
        scene.dialoguePanel.QuickShow();
        CGDialogGroup group = scene.cgGroup;
        CGDialogController forge = UnityHost.FindAny("CG_Forge").GetComponent<CGDialogController>();
        // Show does not reopen a CG that is already shown and was then closed directly. Only after
        // CloseAll, or after showing Null, does Show bring it back.
        group.Show(CG_TYPE.Forge);
        Assert.True(forge.gameObject.activeSelf);
        forge.Close();
        group.Show(CG_TYPE.Forge);
        Assert.False(forge.gameObject.activeSelf);
        group.CloseAll();
        group.Show(CG_TYPE.Forge);
        Assert.True(forge.gameObject.activeSelf);
        group.Show(CG_TYPE.Null);
        Assert.False(forge.gameObject.activeSelf);
        group.Show(CG_TYPE.Forge);
        Assert.True(forge.gameObject.activeSelf);

        // Action_03 plays once, then the next action loops; a lone action loops, and asking again keeps it.
        group.PlayAction(true, 3, true, 1);
        UnityHost.Run(1.2f);
        Assert.Equal("Action_01", Track("CG_Forge", 0));
        // Asking for a lone action with -1 as the last argument makes it loop, and the Complete
        // handler records each pass.
        group.PlayAction(true, 2, false, -1);
        var loops = new List<string>();
        forge.skeletonGraphic.AnimationState.GetCurrent(0).Complete += e => loops.Add(e.Animation.Name);
        UnityHost.Run(1f);
        // Neither the repeated request nor the call with false as its first argument interrupts
        // the loop: over the next 2.2 s only Action_02 passes are recorded.
        group.PlayAction(true, 2, false, -1);
        group.PlayAction(false, 4, false, -1);
        UnityHost.Run(2.2f);
        Assert.Equal(new[] { "Action_02", "Action_02" }, loops);
        // PlaySpine throws ArgumentException for an action number the CG does not have.
        Assert.Throws<ArgumentException>(() => forge.PlaySpine(9, -1));

        group.CloseAll();
        Assert.False(forge.gameObject.activeSelf);
        group.PlayAction(true, 3, false, -1);
        Assert.Equal("Action_02", Track("CG_Forge", 0));
    }

    [Fact]
    public void StandingCharacterLoopsIdleAndEmoteRefusesUnlistedAndEmptiesAfterOneShot()
    {
        GameScene scene = TestScene.Start();
        scene.dialoguePanel.QuickShow();
        CharactersGroup slot = scene.charactersGroups[2];
        // Setting a second character into the same slot replaces the first, and setting the first
        // back again leaves only it active.
        slot.SetCharacter(CHARACTER_TYPE.Oswin, CHARACTER_ACTION_TYPE.Angry, true);
        slot.SetCharacter(CHARACTER_TYPE.Lutz, CHARACTER_ACTION_TYPE.Normal, true);
        slot.SetCharacter(CHARACTER_TYPE.Oswin, CHARACTER_ACTION_TYPE.Angry, true);
        Assert.Equal(new[] { "Slot2_Oswin" }, ActiveFigures(scene));
        UnityHost.Run(0.5f);
        StandingCharacterController oswin = UnityHost.FindAny("Slot2_Oswin").GetComponent<StandingCharacterController>();
        Assert.Equal("Idle", Track("Slot2_Oswin", 0));
        Assert.True(oswin.skeletonGraphic.AnimationState.GetCurrent(0).Loop);
        Assert.Equal("Angry", Track("Slot2_Oswin", 1));

        // Oswin has no Smile: the emote stays.
        slot.SetCharacter(CHARACTER_TYPE.Oswin, CHARACTER_ACTION_TYPE.Smile, true);
        Assert.Equal("Angry", Track("Slot2_Oswin", 1));
        Assert.False(oswin.CheckEmote(CHARACTER_ACTION_TYPE.Smile));

        // A one-shot emote mixes out at its end and leaves track 1 empty; Idle goes on.
        int done = 0;
        oswin.PlaySpine(1, "Sad", false, () => done++);
        UnityHost.Run(1f);
        Assert.Equal("Sad", Track("Slot2_Oswin", 1));
        UnityHost.Run(0.8f);
        Assert.Null(Track("Slot2_Oswin", 1));
        Assert.Equal(1, done);
        Assert.Equal("Idle", Track("Slot2_Oswin", 0));

        // Init puts track 1 back to the Normal emote.
        oswin.Init();
        Assert.Equal("Normal", Track("Slot2_Oswin", 1));
        // CloseAll on the slot deactivates its figure, leaving no active figure in any slot.
        slot.CloseAll();
        Assert.Empty(ActiveFigures(scene));
    }

    [Fact]
    public void DialogDataSettingLooksUpSortsAndCreatesEntries()
    {
        TestScene.Start();
        DialogDataSetting setting = GameData.dialogDataSetting;
        // Title lookup by string is case-sensitive: the lowercase name finds nothing and logs an
        // error that names the requested title.
        Assert.Equal(CG_TYPE.Forge, setting.GetDialogData("Workshop").CGType);
        Assert.Null(setting.GetDialogData("workshop"));
        Assert.Equal(3, setting.GetDialogData(DIALOG_TITLE_TYPE.Prologue).dialogDatas.Count);
        Assert.Equal("Hana", setting.GetCharacterName(CHARACTER_TYPE.Hana));
        Assert.Equal(1f, setting.GetNameDialogData(CHARACTER_TYPE.Mira).nameColor.a);
        // Null has no name entry: the name lookup returns an empty string, while the entry lookup
        // returns null.
        Assert.Equal("", setting.GetCharacterName(CHARACTER_TYPE.Null));
        Assert.Null(setting.GetNameDialogData(CHARACTER_TYPE.Null));
        Assert.Contains(UnityHost.Logs, l => l.Contains("GetDialogData Error : workshop"));

        // Missing titles and names are added once, empty; the sort follows the enum's order.
        var titles = UnityHost.GetField<List<CharacterDialogData>>(setting, "dialogDatas");
        titles.RemoveAll(t => t.dialogTitleType == DIALOG_TITLE_TYPE.Workshop);
        titles.Reverse();
        var names = UnityHost.GetField<List<NameDialogData>>(setting, "nameDatas");
        names.RemoveAt(1);
        setting.CreateAll();
        setting.CreateAll();
        setting.CreateAllName();
        Assert.Empty(setting.GetDialogData(DIALOG_TITLE_TYPE.Workshop).dialogDatas);
        Assert.Equal(5, names.Count);
        // The re-added name entry is blank, with an empty name and a fully transparent colour.
        Assert.True(string.IsNullOrEmpty(setting.GetCharacterName(CHARACTER_TYPE.Mira)));
        Assert.Equal(0f, setting.GetNameDialogData(CHARACTER_TYPE.Mira).nameColor.a);
        setting.ResetAllSort();
        Assert.Equal(new[] { DIALOG_TITLE_TYPE.Prologue, DIALOG_TITLE_TYPE.Workshop, DIALOG_TITLE_TYPE.Farewell, DIALOG_TITLE_TYPE.Silence },
            setting.GetCharacterDialogDatas().Select(t => t.dialogTitleType));
    }
}
