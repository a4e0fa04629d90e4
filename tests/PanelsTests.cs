/*
 * Checks show and hide behaviour for fading, animator-driven and self-hiding panels. It also
 * covers selection highlighting on list entries and ad tiles, scrolling to the selected entry, a
 * toggle that expands details, canvas scaling by aspect, a 3D aim pointer and list pooling. Every
 * test starts from TestScene.Start and advances with UnityHost.Run or UnityHost.Frame. Pointer
 * input goes through Pointer, and selection goes through the current EventSystem.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 22 to 24: panels on both SimpleAnimat state families, selection highlight, toggle expand, auto-scroll, scaling.</summary>
public class PanelsTests
{
    private static GameObject Obj(string name) => UnityHost.FindAny(name);
    /// <summary>
    /// Reads the private field by name, so renaming canUseButton breaks these tests only when they
    /// run.
    /// </summary>
    private static bool CanUse(PanelBase p) => UnityHost.GetField<bool>(p, "canUseButton");
    private static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    [Fact]
    public void FadePanelShowsOverShowTimeHidesAndMovesFocus()
    {
        GameScene scene = TestScene.Start();
        PanelBase panel = scene.fadePanel;
        var group = GameScene.Body(panel).GetComponent<CanvasGroup>();
        // Init ran at start: the panel is hidden and its body closed.
        Assert.True(panel.isHide);
        Assert.False(GameScene.Body(panel).gameObject.activeSelf);

        // Entry0 is selected before Show, so the test can see focus move to the panel's OK button
        // and return to Entry0 on hide.
        EventSystem.current.SetSelectedGameObject(Obj("Entry0"));
        bool shown = false;
        panel.Show(() => shown = true);
        Assert.Equal(PanelBase.PANEL_STATE.OnShow, panel.state);
        Assert.Same(Obj("FadePanelOK"), Selected);
        // At 0.25 s, about half the show time, alpha is near 0.5 and buttons are still off. By
        // 0.55 s the show has ended, the callback has run and the buttons are usable.
        UnityHost.Run(0.25f);
        Assert.InRange(group.alpha, 0.4f, 0.6f);
        Assert.False(shown || CanUse(panel));
        UnityHost.Run(0.3f);
        Assert.True(shown && CanUse(panel));
        Assert.Equal(PanelBase.PANEL_STATE.Show, panel.state);
        Assert.Equal(1f, group.alpha);

        // Clicking OK starts the hide and restores the earlier selection at once.
        Pointer.Click(Obj("FadePanelOK"));
        Assert.Equal(PanelBase.PANEL_STATE.OnHide, panel.state);
        Assert.Same(Obj("Entry0"), Selected);
        UnityHost.Run(0.6f);
        Assert.True(panel.isHide);
        Assert.Equal(0f, group.alpha);
        Assert.False(GameScene.Body(panel).gameObject.activeSelf);

        // QuickShow skips the fade, and the Close button hides the panel at once, deactivating its
        // body.
        panel.QuickShow();
        Assert.True(panel.isShow && CanUse(panel) && group.alpha == 1f && GameScene.Body(panel).gameObject.activeSelf);
        Pointer.Click(Obj("FadePanelClose"));
        Assert.True(panel.isHide && !GameScene.Body(panel).gameObject.activeSelf);
    }

    [Fact]
    public void AnimatorPanelFinishesOnStateExitAndStopsAtEndPose()
    {
        GameScene scene = TestScene.Start();
        PanelBase panel = scene.animPanel;
        var animator = panel.GetComponent<Animator>();
        Transform body = GameScene.Body(panel);
        // After the first frame the hidden body sits at y 6000, out of view.
        UnityHost.Frame();
        Assert.Equal(6000f, body.localPosition.y);

        panel.Show();
        // The animator is still in OnShow at 0.3 s and reaches Show by 0.6 s, and the panel state
        // follows the animator's state.
        UnityHost.Run(0.3f);
        Assert.Equal("OnShow", animator.currentStateName);
        Assert.Equal(PanelBase.PANEL_STATE.OnShow, panel.state);
        UnityHost.Run(0.3f);
        Assert.Equal("Show", animator.currentStateName);
        Assert.Equal(PanelBase.PANEL_STATE.Show, panel.state);
        Assert.Equal(0f, body.localPosition.y);

        panel.Hide();
        UnityHost.Run(0.6f);
        Assert.Equal("Hide", animator.currentStateName);
        Assert.True(panel.isHide);
        // Hidden without closing the target: it stays active, moved out of view.
        Assert.True(body.gameObject.activeSelf);
        Assert.Equal(6000f, body.localPosition.y);

        // Stopping a playing OnShow jumps to the Show pose and drops the callback.
        bool called = false;
        panel.Show(() => called = true);
        UnityHost.Run(0.2f);
        panel.ResetAll();
        Assert.Equal("Show", animator.currentStateName);
        // Running on for a second confirms the dropped callback does not fire later.
        UnityHost.Run(1f);
        Assert.False(called);
    }

    [Fact]
    public void AutoHidingPanelHidesItselfWhilePausedAndRefusesShowUntilHidden()
    {
        GameScene scene = TestScene.Start();
        PanelBase toast = scene.toastPanel;
        // With the time scale at zero the panel still advances, so its show, stay and hide do not
        // depend on scaled time.
        Time.timeScale = 0;
        int done = 0;
        toast.Show(() => done++);
        UnityHost.Run(0.6f);
        Assert.Equal(PanelBase.PANEL_STATE.Show, toast.state);
        // A second Show while the panel is not hidden is refused with a log, and its callback
        // never runs: done ends at 1, not 11.
        toast.Show(() => done += 10);
        Assert.Contains(UnityHost.Logs, l => l.Contains("ToastPanel isn't Hide"));
        // The panel stays shown 2.1 s after the first Show and is hiding by 2.7 s. The first
        // Show's callback runs only when the hide completes.
        UnityHost.Run(1.5f);
        Assert.Equal(PanelBase.PANEL_STATE.Show, toast.state);
        UnityHost.Run(0.6f);
        Assert.Equal(PanelBase.PANEL_STATE.OnHide, toast.state);
        Assert.Equal(0, done);
        UnityHost.Run(0.6f);
        Assert.True(toast.isHide);
        Assert.Equal(1, done);

        // A panel set to show on awake starts showing as it starts.
        var late = GameScene.MakePanel<PanelBase>("LatePanel", scene.canvas.transform, true);
        late.showOnAwake = true;
        UnityHost.Frame();
        Assert.Equal(PanelBase.PANEL_STATE.OnShow, late.state);
    }

    [Fact]
    public void SelectionHighlightsOnSelectAndPointerAndFiresEvents()
    {
        GameScene scene = TestScene.Start();
        SelectingBase one = scene.listEntries[1], two = scene.listEntries[2];
        int opened = 0, closed = 0;
        one.onOpenEvent.AddListener(() => opened++);
        one.onCloseEvent.AddListener(() => closed++);

        Pointer.Click(one.gameObject);
        UnityHost.Frame();
        Assert.True(one.isSelected && one.objSelecting.activeSelf);
        Assert.Equal(1, opened);
        // Moving the selection to another entry closes the first entry and opens the second,
        // firing the first one's close event.
        EventSystem.current.SetSelectedGameObject(two.gameObject);
        UnityHost.Frame();
        Assert.False(one.objSelecting.activeSelf);
        Assert.True(two.objSelecting.activeSelf);
        Assert.Equal(1, closed);

        // Keyboard mode: selection is ignored, the pointer opens and closes.
        GameData.isUsingKeyboard = true;
        EventSystem.current.SetSelectedGameObject(one.gameObject);
        Assert.Equal(1, opened);
        Pointer.Enter(one.gameObject);
        Assert.True(one.isSelected && opened == 2);
        Pointer.Exit(one.gameObject);
        Assert.False(one.isSelected);
        // After the exit, the first move reopens the entry and the second move, over an entry
        // already open, adds nothing, so the count goes from 2 to 3.
        Pointer.Move(one.gameObject);
        Pointer.Move(one.gameObject);
        Assert.Equal(3, opened);

        // An ad tile highlights the same way.
        GameAdItem tile = Object.Instantiate(scene.adItemPrefab, scene.canvas.transform);
        // The tile's highlight object is private and is read by field name.
        GameObject frame = UnityHost.GetField<GameObject>(tile, "objSelecting");
        EventSystem.current.SetSelectedGameObject(tile.gameObject);
        Assert.True(frame.activeSelf);
        // Clearing the selection switches the highlight off, and pointer entry switches it back
        // on.
        EventSystem.current.SetSelectedGameObject(null);
        Assert.False(frame.activeSelf);
        Pointer.Enter(tile.gameObject);
        Assert.True(frame.activeSelf);
    }

    [Fact]
    public void AutoScrollBringsHiddenEntryIntoViewAndLeavesVisibleOne()
    {
        GameScene scene = TestScene.Start();
        ScrollRect list = scene.scrollList;
        Assert.Equal(1f, list.normalizedPosition.y);
        EventSystem.current.SetSelectedGameObject(scene.listEntries[2].gameObject);
        UnityHost.Run(0.5f);
        Assert.Equal(1f, list.normalizedPosition.y);

        // The last entry starts below the view, so selecting it scrolls the list toward the
        // bottom.
        GameObject last = scene.listEntries[9].gameObject;
        EventSystem.current.SetSelectedGameObject(last);
        UnityHost.Run(1f);
        // GetWorldCorners fills in bottom-left, top-left, top-right and bottom-right order, so the
        // difference below is how far the entry's top edge rises above the viewport's bottom edge.
        var corners = new Vector3[4];
        last.GetComponent<RectTransform>().GetWorldCorners(corners);
        var view = new Vector3[4];
        list.viewport.GetWorldCorners(view);
        // The approach stops within the threshold: at least 30% of the entry shows.
        Assert.InRange(corners[1].y - view[0].y, 15f, 50f);
        Assert.True(list.normalizedPosition.y < 0.2f);

        // Still selected but showing only a quarter of itself: the scroll goes on.
        list.normalizedPosition = new Vector2(0, 0.125f);
        UnityHost.Run(0.1f);
        Assert.True(list.normalizedPosition.y < 0.12f);
    }

    [Fact]
    public void ToggleExpandScalerAimAndListPool()
    {
        GameScene scene = TestScene.Start();
        Assert.False(scene.expandDetails.activeSelf);
        // Each click on the toggle flips whether the details object is active.
        Pointer.Click(scene.expandToggle.gameObject);
        Assert.True(scene.expandDetails.activeSelf);
        Pointer.Click(scene.expandToggle.gameObject);
        Assert.False(scene.expandDetails.activeSelf);

        var scaler = scene.canvas.GetComponent<CanvasScaler>();
        // The scaler matches width at 1920 by 1080, switches to height at the wider 2560 by 1080,
        // and goes back when the resolution returns.
        Assert.Equal(0f, scaler.matchWidthOrHeight);
        Screen.SetResolution(2560, 1080, false);
        UnityHost.Frame();
        Assert.Equal(1f, scaler.matchWidthOrHeight);
        Screen.SetResolution(1920, 1080, false);
        UnityHost.Frame();
        Assert.Equal(0f, scaler.matchWidthOrHeight);

        Transform aim = scene.pointer3D.transform;
        // The pointer starts aimed along the x-z diagonal. Moving the target only 0.05 away leaves
        // the aim unchanged, while a target at z -3 turns the pointer to face back.
        Assert.True(Vector3.Distance(aim.forward, new Vector3(1, 0, 1).normalized) < 0.01f);
        scene.aimTarget.position = new Vector3(0.05f, 0, 0);
        UnityHost.Frame();
        Assert.True(Vector3.Distance(aim.forward, new Vector3(1, 0, 1).normalized) < 0.01f);
        scene.aimTarget.position = new Vector3(0, 0, -3);
        UnityHost.Frame();
        Assert.True(Vector3.Distance(aim.forward, Vector3.back) < 0.01f);

        // A released list returns to the pool cleared, and the next Get hands back that same
        // instance.
        List<int> list = ListPool<int>.Get();
        list.Add(3);
        ListPool<int>.Release(list);
        Assert.Same(list, ListPool<int>.Get());
        Assert.Empty(list);
    }
}
