using StandIn;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>The ad panel's controller (stays active; its AllObject child is the panel shown).</summary>
    public GameAdManager adManager;
    /// <summary>The panel that Open shows and Close hides.</summary>
    public GameObject adPanel;
    /// <summary>Where the tiles are made.</summary>
    public Transform adContainer;
    public Button adCloseButton;
    /// <summary>The tile prefab asset (never wakes; Instantiate makes the tiles).</summary>
    public GameAdItem adItemPrefab;

    /// <summary>The ad panel as the game's scene lays it out: manager, hidden panel with a grid and a close button, tile prefab.</summary>
    partial void BuildAds()
    {
        adItemPrefab = BuildAdItemPrefab();

        GameObject managerObject = MakeUI("GameAdManager", canvas.transform, 1600, 900);
        managerObject.SetActive(false);
        adPanel = MakeUI("AdPanel", managerObject.transform, 1600, 900, typeof(Image));
        adPanel.SetActive(false);
        adContainer = MakeUI("AdContainer", adPanel.transform, 1440, 700).transform;
        adCloseButton = MakeUI("AdClose", adPanel.transform, 80, 80, typeof(Image), typeof(Button)).GetComponent<Button>();

        adManager = managerObject.AddComponent<GameAdManager>();
        adManager.brand = "ExampleStudio";
        adManager.language = "English";
        adManager.gameID = "1003";
        Set(adManager, "adItemPrefab", adItemPrefab);
        Set(adManager, "adContainer", adContainer);
        Set(adManager, "AllObject", adPanel);
        Set(adManager, "btnClose", adCloseButton);
        managerObject.SetActive(true);
    }

    /// <summary>One ad tile: banner image, title, highlight frame and a Button whose click calls GameAdItem.OnClick.</summary>
    private static GameAdItem BuildAdItemPrefab()
    {
        GameObject tile = UnityHost.CreatePrefab("AdTile");
        tile.AddComponent<RectTransform>().sizeDelta = new Vector2(460, 300);
        tile.AddComponent<Image>();
        GameObject banner = MakeUI("AdBanner", tile.transform, 460, 215, typeof(Image));
        GameObject title = MakeUI("AdTitle", tile.transform, 460, 60, typeof(Text));
        GameObject selecting = MakeUI("AdSelecting", tile.transform, 470, 310, typeof(Image));

        GameAdItem item = tile.AddComponent<GameAdItem>();
        Set(item, "adImage", banner.GetComponent<Image>());
        Set(item, "titleText", title.GetComponent<Text>());
        Set(item, "objSelecting", selecting);

        Button button = tile.AddComponent<Button>();
        button.onClick.AddPersistentListener(item, "OnClick");
        return item;
    }
}
