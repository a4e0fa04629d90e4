/*
 * Runs single PlayMaker actions through the host's fsm command. Each test then checks the effects
 * on scene objects, on the host's log and on its list of opened URLs. Run sends the command and
 * returns the first action of the first state on the named owner's FSM, so a test can check
 * whether the action finished. The owner defaults to FsmHost, and Run returns null when no object
 * has that name. The last test builds a two-state FSM by hand to show that an action runs again
 * each time its state is entered.
 */
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Job 29: the game's FSM actions run on the PlayMaker stand-in through the example's `fsm` command.</summary>
public class FsmTests
{
    private static FsmStateAction Run(string line, string owner = "FsmHost")
    {
        Host.Run(line);
        return UnityHost.FindAny(owner)?.GetComponent<PlayMakerFSM>().Fsm.States[0].Actions[0];
    }

    [Fact]
    public void ButtonClickInvokesOnClickEvenWhenNotInteractable()
    {
        GameScene scene = TestScene.Start();
        // The button is made non-interactable first, so the opened debug panel shows the action
        // invokes the click anyway.
        scene.reportButton.interactable = false;
        Assert.True(Run("fsm PlayMakerButtonClick button=ReportBugButton").Finished);
        Assert.True(scene.debugPanel.gameObject.activeSelf);
    }

    [Fact]
    public void ConnectWebOpensItsUrl()
    {
        TestScene.Start();
        // The action adds the URL to the host's opened-URL list, which holds exactly that one
        // entry afterwards.
        Assert.True(Run("fsm PlayMakerConnnectWeb webUrl=https://store.example/game").Finished);
        Assert.Equal("https://store.example/game", UnityHost.OpenedUrls.Single());
    }

    [Fact]
    public void SceneLoaderLoadsSceneOneKeepingPersistentObjects()
    {
        TestScene.Start();
        // An index outside the build list is reported in the log as a scene that could not be
        // loaded.
        Run("fsm PlayMakerSceneLoader sceneIndex=7");
        Assert.Contains(UnityHost.Logs, l => l.Contains("build index: 7 couldn't be loaded"));

        // After loading scene 1 the host object is gone, but the loader and game-data objects
        // remain, so those two outlive the load.
        Run("fsm PlayMakerSceneLoader sceneIndex=1");
        Assert.Equal(1, UnityHost.ActiveScene);
        Assert.NotNull(UnityHost.FindAny("SecondSceneMarker"));
        Assert.Null(UnityHost.FindAny("FsmHost"));
        Assert.NotNull(UnityHost.FindAny("SceneLoader"));
        Assert.NotNull(UnityHost.FindAny("GameDataManager"));
    }

    [Fact]
    public void ShadowMasksGoToTheOwnMaterialAndTakeTheGlobalFloatOnEntry()
    {
        GameScene scene = TestScene.Start();
        Material shared = scene.shadowSprite.sharedMaterial;
        // The @ prefix in the next command makes the field read the named global float, set to 3
        // here.
        Host.Run("global ShadowMask 3");

        // Applying the masks gives the sprite its own material, so the shared material keeps 0 for
        // the right mask.
        FsmStateAction action = Run("fsm PlayMakerShadowController on=ShadowSprite RightShadowMask=@ShadowMask LeftShadowMask=2", "ShadowSprite");
        Material own = scene.shadowSprite.sharedMaterial;
        Assert.NotSame(shared, own);
        Assert.Equal(3, own.GetFloat("_RightShadowMask"));
        Assert.Equal(2, own.GetFloat("_LeftShadowMask"));
        Assert.Equal(0, shared.GetFloat("_RightShadowMask"));
        Assert.True(action.Finished);

        // Entering the state again applies the global float's new value.
        Host.Run("global ShadowMask 7.5");
        Run("fsm PlayMakerShadowController on=ShadowSprite RightShadowMask=@ShadowMask", "ShadowSprite");
        Assert.Equal(7.5f, own.GetFloat("_RightShadowMask"));
    }

    [Fact]
    public void VideoActionsChangeTheOwnersOrTheChosenPlayer()
    {
        GameScene scene = TestScene.Start();
        var player = scene.videoPlayer;
        // The URL action names its target with gameObject. The others use on=, and VideoScreen is
        // passed as the owner so that Run reads that object's FSM.
        Run("fsm VideoPlayerSetUrl gameObject=VideoScreen url=Movies/Ending.mp4");
        Assert.Equal("Movies/Ending.mp4", player.url);
        Run("fsm VideoPlayerSetVideoClip on=VideoScreen videoClip=IntroClip", "VideoScreen");
        Assert.Equal("IntroClip", player.clip.name);
        Run("fsm VideoPlayerSetTargetTexture on=VideoScreen targetTexture=VideoTexture", "VideoScreen");
        Assert.Same(UnityHost.Assets["VideoTexture"], player.targetTexture);
        Run("fsm VideoPlayerSetWaitForFirstFrame on=VideoScreen waitForFirstFrame=false", "VideoScreen");
        Assert.False(player.waitForFirstFrame);

        // Stepping twice, once through each way of naming the player, advances two frames, and at
        // 25 frames per second the time is 2/25 s.
        Run("fsm VideoPlayerStepForward on=VideoScreen", "VideoScreen");
        Run("fsm VideoPlayerStepForward gameObject=VideoScreen");
        Assert.Equal(2, player.frame);
        Assert.Equal(2 / 25.0, player.time, 6);
        Run("fsm VideoPlayerStop on=VideoScreen", "VideoScreen");
        Assert.Equal(0, player.time);

        // An empty clip field clears the clip.
        Run("fsm VideoPlayerSetVideoClip on=VideoScreen", "VideoScreen");
        Assert.Null(player.clip);
    }

    [Fact]
    public void VideoActionsFinishWhenNoPlayerIsThere()
    {
        TestScene.Start();
        // Each video action is run once with no target and once with a target name that matches no
        // object; both runs must finish without raising an exception.
        foreach (string action in new[] { "SetUrl url=x", "SetVideoClip videoClip=IntroClip", "SetTargetTexture targetTexture=VideoTexture", "SetWaitForFirstFrame", "StepForward", "Stop" })
        {
            Assert.True(Run("fsm VideoPlayer" + action).Finished);
            Assert.True(Run("fsm VideoPlayer" + action + " gameObject=none").Finished);
        }
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void StepForwardStepsOnceEachEntryOfItsState()
    {
        GameScene scene = TestScene.Start();
        // The FSM is added to the host object by hand. When the first state's web action finishes,
        // its FINISHED event moves the FSM to Step.
        var fsm = scene.fsmHost.AddComponent<PlayMakerFSM>().Fsm;
        var step = new VideoPlayerStepForward { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = scene.videoPlayer.gameObject } };
        fsm.States.Add(new FsmState("Open", new PlayMakerConnnectWeb { webUrl = "https://a.example" }).On("FINISHED", "Step"));
        fsm.States.Add(new FsmState("Step", step).On("AGAIN", "Step"));
        // One frame starts the FSM, runs Open and enters Step, which steps the player once.
        UnityHost.Frame();
        Assert.Equal("Step", fsm.ActiveState.Name);
        Assert.Equal(1, scene.videoPlayer.frame);

        // Re-entering Step through AGAIN steps the player again, so the step runs on every entry
        // and not just once for the FSM.
        fsm.Event("AGAIN");
        Assert.Equal(2, scene.videoPlayer.frame);
    }
}
