/*
 * Controls the ad panel: it asks PersistentGameAdManager to fetch up to six ads, fills or creates
 * GameAdItem tiles from the fetched list, sets up gamepad navigation across them, and opens click
 * links. Awake stores the singleton that tiles call back into. Start requests ads and shows them
 * when the callback finds data, while OnEnable and Open show data already held. Open and Close
 * toggle the root object, move the EventSystem selection and raise both the C# events and the
 * UnityEvents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameAdManager : MonoBehaviour
{
    /// <summary>
    /// Caps both the ads requested and the tiles shown, matching the 2×3 navigation grid.
    /// </summary>
    public const int number = 6;

    [Header("Base")]
    public string brand = ""; // 游戏品牌
    public string language = "English"; // 当前语言
    public string gameID = ""; // 游戏ID

    [Header("Setting")]
    [SerializeField] private GameAdItem adItemPrefab;
    [SerializeField] private Transform adContainer;
    [SerializeField] private GameObject AllObject;
    [SerializeField] private Button btnClose;
    [Header("Event")]
    public UnityEngine.Events.UnityEvent onOpenEvent; // 打开事件
    public UnityEngine.Events.UnityEvent onCloseEvent; // 关闭事件

    private List<GameAdItem> adItems = new List<GameAdItem>();
    /// <summary>
    /// True only when the persistent manager exists and reports that it holds ads.
    /// </summary>
    public bool isComplete { get => PersistentGameAdManager.Instance != null && PersistentGameAdManager.Instance.IsHasGameAds; }
    /// <summary>
    /// Set by the most recent Awake, so a later instance replaces an earlier one.
    /// </summary>
    private static GameAdManager _instance;
    public static GameAdManager Instance
    {
        get
        {
            return _instance;
        }
    }


    public event System.Action OnClose;
    public event System.Action OnOpen;

    private void Awake()
    {
        _instance = this;

        btnClose.onClick.AddListener(() =>
        {
            Close();
        });
    }

    private void Start()
    {
        Instance.FetchGameAds(language, () =>
        {
            if (PersistentGameAdManager.Instance.IsHasGameAds)
            {
                DisplayGameAds();
            }
        });
    }

    private void OnEnable()
    {
        if (PersistentGameAdManager.Instance.IsHasGameAds)
        {
            DisplayGameAds();
        }
    }

    public void Open()
    {
        AllObject.SetActive(true);

        // Without ads the panel closes at once and fires the close events instead of the open
        // ones.
        if (PersistentGameAdManager.Instance.IsHasGameAds)
        {
            DisplayGameAds();
            SetupNavigation();
        }
        else
        { 
			Close();
			return;
		}

        for (int i = 0; i < adItems.Count; i++)
        {
			adItems[i].ResetItem();
		}
        // Selecting the first tile gives gamepad or keyboard input a starting point; the close
        // button is the fallback.
        if (adItems.Count > 0)
        {
            EventSystem.current.SetSelectedGameObject(adItems[0].gameObject);
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(btnClose.gameObject);
        }

        if (OnOpen != null)
        {
            OnOpen();
        }

        onOpenEvent?.Invoke();
    }

    public void Close()
    {
        AllObject.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);

        if (OnClose != null)
        {
            OnClose();
        }
        
        onCloseEvent?.Invoke();
    }
    
    public void FetchGameAds(string _lang, System.Action _cb = null)
    {
        // The request is skipped while a download is running, so the language and callback passed
        // here are dropped in that case.
        if (!PersistentGameAdManager.Instance.IsDownloading)
        {
            Debug.Log("FetchGameAds  language:" + _lang);
            language = _lang;
            PersistentGameAdManager.Instance.FetchGameAds(brand, language, gameID, number, _cb);
        }
    }

    private void DisplayGameAds()
    {
        if (!PersistentGameAdManager.Instance.IsHasGameAds)
            return;
        
        List<GameAdInfo> gameAds = PersistentGameAdManager.Instance.GameAds;
        
        // Tiles are reused by index and only created when the list runs out; with eight ads and
        // four tiles, tiles 0–3 are refilled and two more are created, stopping at six.
        for (int i = 0; i < gameAds.Count; i++)
        {
            if (i >= number)
                break;
            
            if (i < adItems.Count)
            {
                adItems[i].SetAdInfo(gameAds[i]);
            }
            else
            {
                GameAdItem item = Instantiate(adItemPrefab, adContainer);
                item.SetAdInfo(gameAds[i]);
                adItems.Add(item);
            }
        }

        // Tiles beyond the ad count are hidden rather than destroyed; with three ads and six
        // tiles, tiles 3–5 are deactivated.
        for (int i = 0; i < adItems.Count; i++)
        {
            if (i >= gameAds.Count)
            {
                adItems[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnAdClicked(string link, string title)
    {
        if (PersistentGameAdManager.Instance != null)
        {
            string clickUrl = PersistentGameAdManager.Instance.GetAdClickLink(link, title);
            if (!string.IsNullOrEmpty(clickUrl))
            {
                Application.OpenURL(clickUrl);
            }
        }
    }

    public void RefreshAds()
    {
        if (PersistentGameAdManager.Instance != null)
        {
            // Refetches after clearing the cache, but no callback is passed, so this call does not
            // redraw the tiles.
            PersistentGameAdManager.Instance.ClearCache();
            PersistentGameAdManager.Instance.FetchGameAds(brand, language, gameID, number);
        }
    }
    public void SetupNavigation()
    {
        if (adItems.Count == 0)
            return;

        List<Button> buttons = new List<Button>();
        foreach (var item in adItems)
        {
            Button button = item.GetComponent<Button>();
            if (null != button) buttons.Add(button);
        }
        if (buttons.Count == 0) return;
        int rows = 2; // 行数
        int cols = 3; // 列数

        // Buttons sit row-major in three columns: index 4 is row 1, column 1, so up goes to index
        // 1 and left goes to index 3, while top-row buttons go up to the close button.
        for (int i = 0; i < buttons.Count; i++)
        {
            if (i >= number)
                break;

            int row = i / cols;
            int col = i % cols;

            Navigation nav = new Navigation();
            nav.mode = Navigation.Mode.Explicit;

            if (row > 0)
            {
                nav.selectOnUp = buttons[i - cols];
            }
            else
            {
                nav.selectOnUp = btnClose;
            }

            if (row < rows - 1 && i + cols < buttons.Count)
            {
                nav.selectOnDown = buttons[i + cols];
            }

            if (col > 0)
            {
                nav.selectOnLeft = buttons[i - 1];
            }

            if (col < cols - 1 && i + 1 < buttons.Count)
            {
                nav.selectOnRight = buttons[i + 1];
            }

            buttons[i].navigation = nav;
        }

        // The close button leads down to the first tile and, when there are at least three
        // buttons, left to the third, the top-right tile.
        Navigation closeNavigation = new Navigation();
        closeNavigation.mode = Navigation.Mode.Explicit;
        closeNavigation.selectOnDown = buttons[0];
        if (buttons.Count >= 3)
        {
            closeNavigation.selectOnLeft = buttons[2];
        }
        btnClose.navigation = closeNavigation;
    }
}
