using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class GameScene
{
    /// <summary>The default owner of the FSMs that the `fsm` command builds.</summary>
    public GameObject fsmHost;
    public VideoPlayer videoPlayer;
    public SpriteRenderer shadowSprite;
    public Button reportButton;
    public Mkey.SceneLoader sceneLoader;

    /// <summary>The objects the FSM actions work on: a video screen, a masked sprite, a button and the scene loader.</summary>
    partial void BuildFsmObjects()
    {
        fsmHost = Make("FsmHost");

        // Assets an action's field can name: a clip and a render texture for the video player.
        UnityHost.Assets["IntroClip"] = new VideoClip { name = "IntroClip", frameRate = 25, frameCount = 250 };
        UnityHost.Assets["VideoTexture"] = new RenderTexture(320, 180, 0) { name = "VideoTexture" };

        videoPlayer = Make("VideoScreen", null, typeof(VideoPlayer)).GetComponent<VideoPlayer>();
        videoPlayer.url = "StreamingAssets/Intro.mp4";

        // The mask material is shared; each renderer that writes to it gets its own copy.
        var mask = new Material("ShadowMask");
        mask.SetFloat("_RightShadowMask", 0);
        mask.SetFloat("_LeftShadowMask", 0);
        UnityHost.Assets["ShadowMask"] = mask;
        shadowSprite = Make("ShadowSprite", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        shadowSprite.sprite = BlankSprite("Delilah");
        shadowSprite.sharedMaterial = mask;

        // A "report a bug" button that opens the debug panel.
        reportButton = MakeUI("ReportBugButton", canvas.transform, 160, 40, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (DebugPanel.Instance != null)
        {
            reportButton.onClick.AddPersistentListener(DebugPanel.Instance, nameof(DebugPanel.Open));
        }

        sceneLoader = Make("SceneLoader", null, typeof(Mkey.SceneLoader)).GetComponent<Mkey.SceneLoader>();
    }
}
