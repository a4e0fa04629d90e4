/*
 * Fetches a list of game ads from a web API, downloads and rescales each ad image, and keeps a
 * JSON cache file in the persistent data folder so ads can be shown before a network result
 * arrives or instead of one. FetchGameAds stores the request parameters and either loads the cache
 * first (LoadCachedDataAndThenFetch) or goes straight to the DownloadGameAds coroutine. A
 * successful download replaces gameAds, preloads every image, writes the cache and fires the
 * callbacks. A failed request retries on a timer, and falls back to the cache when retries run
 * out. The private flags are shared by all of these coroutines and decide which path each step
 * takes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One instance is created before the first scene loads and kept across scene changes; callers
/// reach it through Instance.
/// </summary>
public class PersistentGameAdManager : MonoBehaviour
{
    // 单例实例
    public static PersistentGameAdManager Instance { get; private set; }

    [SerializeField] private string baseUrl = "https://api.gamecatalog.example/";
    /// <summary>
    /// Every downloaded image is scaled to exactly this width and the height below, whatever the
    /// source aspect, and cached PNGs are stored at that size.
    /// </summary>
    [SerializeField] private int imageWidth = 460;
    [SerializeField] private int imageHeight = 215;
    /// <summary>
    /// Counts re-requests after the first, so with 10 retries and a 5 second interval a fetch makes
    /// at most 11 requests. Retries only happen when no cached data is being shown.
    /// </summary>
    [SerializeField] private int maxRetryAttempts = 10;
    [SerializeField] private float retryInterval = 5f;
    [SerializeField] private bool useLocalCacheIfAvailable = true;
    /// <summary>
    /// Converted to seconds in IsCacheExpired, so 24 hours allows a cache age of up to 86400
    /// seconds.
    /// </summary>
    [SerializeField] private long maxCacheAgeHours = 24;

    private bool isDownloadComplete = false;
    /// <summary>
    /// Guards FetchGameAds and RefreshCache. It is cleared as soon as a request finishes, before
    /// the retry wait, so those calls are not blocked during that wait.
    /// </summary>
    private bool isDownloading = false;
    private int currentRetryCount = 0;
    private string currentBrand;
    private string currentLang;
    private string currentGameID;
    private int currentNum;
    private bool isRetrying = false;
    /// <summary>
    /// Decides how DownloadGameAds handles a failure: while true, a failed request completes with
    /// the cached ads instead of retrying.
    /// </summary>
    private bool isUsingCachedData = false;
    private bool hasCachedData = false;

    /// <summary>
    /// Replaced whole by a successful response, and cleared and refilled by LoadCachedData. GameAds
    /// hands out this same list.
    /// </summary>
    private List<GameAdInfo> gameAds = new List<GameAdInfo>();
    private string saveFileName = "gameads_cache.json";
    private string saveFilePath;

    // 添加事件用于通知状态变化
    public Action OnDownloadComplete;
    /// <summary>
    /// Fires when retries are used up and no cache could be loaded, or when StopRetrying finds no
    /// usable cache.
    /// </summary>
    public Action OnRetryFailed;
    public Action OnCacheLoaded;
    public Action OnCacheUpdated;

    /// <summary>
    /// Runs before any scene's scripts. Awake runs inside AddComponent, so the save path and cache
    /// flag are already set when Instance is assigned.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void EnsureInitialized()
    {
        if (Instance == null)
        {
            GameObject managerObject = new GameObject("PersistentGameAdManager");
            Instance = managerObject.AddComponent<PersistentGameAdManager>();
            UnityEngine.Object.DontDestroyOnLoad(managerObject);
        }
    }

    public bool IsHasGameAds
    {
        get { return gameAds.Count > 0; }
    }

    // 获取下载状态
    public bool IsDownloading
    {
        get { return isDownloading; }
    }

    // 获取广告信息列表
    public List<GameAdInfo> GameAds
    {
        get { return gameAds; }
    }

    // 获取当前重试次数（用于调试）
    public int CurrentRetryCount
    {
        get { return currentRetryCount; }
    }

    // 获取重试状态（用于调试）
    public bool IsRetrying
    {
        get { return isRetrying; }
    }

    // 获取是否使用缓存数据（用于调试）
    public bool IsUsingCachedData
    {
        get { return isUsingCachedData; }
    }

    // 获取是否有缓存数据（用于调试）
    public bool HasCachedData
    {
        get { return hasCachedData; }
    }

    /// <summary>
    /// The path must be set first, because CheckCacheAvailability reads it.
    /// </summary>
    void Awake()
    {
        // 设置保存路径为PersistentDataPath
        SetupSavePaths();

        // 检查是否有缓存数据
        CheckCacheAvailability();
    }

    /// <summary>
    /// 设置保存路径
    /// </summary>
    private void SetupSavePaths()
    {
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            saveFilePath = Path.Combine(Application.persistentDataPath, saveFileName);
        }
        else
        {
            saveFilePath = Path.Combine(Application.persistentDataPath, saveFileName);
        }

        Debug.Log($"GameAds save path: {saveFilePath}");
    }

    /// <summary>
    /// 检查缓存可用性
    /// </summary>
    private void CheckCacheAvailability()
    {
        // Only records that the file exists. LoadCachedData can still reject it as unreadable or
        // empty.
        hasCachedData = File.Exists(saveFilePath);
        Debug.Log($"GameAds cache availability: {hasCachedData}");
    }

    /// <summary>
    /// 获取游戏广告列表
    /// </summary>
    /// <param name="brand">品牌名称</param>
    /// <param name="lang">语言代码</param>
    /// <param name="gameID">游戏ID</param>
    /// <param name="num">请求数量</param>
    /// <param name="_cb">回调参数</param>
    public void FetchGameAds(string brand, string lang, string gameID = "", int num = 6, Action _cb = null)
    {
        // A call made while a request is in flight is dropped, and its callback is never stored.
        if (isDownloading)
        {
            return;
        }

        // Each fetch replaces the previous callback, so passing null clears it.
        OnDownloadComplete = _cb;

        // 保存当前请求参数，用于重试
        currentBrand = brand;
        currentLang = lang;
        currentGameID = gameID;
        currentNum = num;
        // Resetting here gives every new fetch the full number of retries.
        currentRetryCount = 0;
        isRetrying = false;

        // 首先尝试使用缓存
        if (useLocalCacheIfAvailable && hasCachedData)
        {
            StartCoroutine(LoadCachedDataAndThenFetch());
        }
        else
        {
            isDownloadComplete = false;
            isUsingCachedData = false;
            StartCoroutine(DownloadGameAds(brand, lang, gameID, num));
        }
    }

    /// <summary>
    /// 先加载缓存数据，然后尝试获取最新数据
    /// </summary>
    private IEnumerator LoadCachedDataAndThenFetch()
    {
        // If the cache loads, its ads are shown at once and the download still follows after 0.5
        // seconds. With a 10-hour-old cache and a 24-hour limit, the callback fires now and again
        // when the download ends. With an expired cache it fires only once.
        isUsingCachedData = true;

        // 先尝试加载缓存数据
        bool cacheLoaded = LoadCachedData();

        if (cacheLoaded)
        {
            // 触发缓存加载事件
            OnCacheLoaded?.Invoke();

            // 检查缓存是否过期，如果没过期就直接使用
            var savedData = LoadSavedGameAdsData();
            if (!IsCacheExpired(savedData))
            {
                isDownloadComplete = true;
                OnDownloadComplete?.Invoke();
            }

            // 等待一小段时间让UI显示缓存数据
            yield return new WaitForSeconds(0.5f);
        }

        // 开始下载最新数据
        isDownloadComplete = false;
        // If the cache failed to load, this stays false, so a failed download takes the retry path
        // instead of the cache path.
        isUsingCachedData = cacheLoaded; // 如果缓存加载成功，标记为正在使用缓存
        StartCoroutine(DownloadGameAds(currentBrand, currentLang, currentGameID, currentNum));
    }

    /// <summary>
    /// 下载游戏广告列表
    /// </summary>
    private IEnumerator DownloadGameAds(string brand, string lang, string gameID, int num)
    {
        isDownloading = true;

        // 使用文档中指定的API路径
        string url = baseUrl + "api/getGames";
        WWWForm form = new WWWForm();
        // Null parameters are sent as empty form fields.
        form.AddField("brand", brand ?? "");
        form.AddField("lang", lang ?? "");
        form.AddField("gameId", gameID ?? "");
        form.AddField("num", num);

        bool requestFailed = false;

        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            // Only connection and protocol errors count as failures here. Any other result goes on
            // to parsing.
            if (www.result == UnityWebRequest.Result.ConnectionError ||
                www.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.LogWarning($"API Please ask for an error: {www.error}，Attempts: {currentRetryCount + 1}/{maxRetryAttempts}");
                requestFailed = true;
            }
            else
            {
                string jsonData = www.downloadHandler.text;
                GameAdResponse response = null;

                try
                {
                    response = JsonUtility.FromJson<GameAdResponse>(jsonData);
                }
                catch (Exception e)
                {
                    Debug.LogError($"An error occurred parsing the API response: {e.Message}");
                    requestFailed = true;
                }

                // A parse exception leaves response null. That, a false result flag, or missing
                // data all mark the request as failed.
                if (response != null && response.result && response.data != null)
                {
                    // 更新广告数据
                    gameAds = response.data;

                    // 预下载所有广告图片（等待完成）
                    yield return StartCoroutine(PreloadAllImages());

                    // 保存新的广告数据到本地
                    SaveAdsData();

                    // 如果之前使用的是缓存数据，现在更新了，触发更新事件
                    if (isUsingCachedData)
                    {
                        // OnCacheUpdated fires only when cached ads were on screen before this
                        // response.
                        isUsingCachedData = false;
                        OnCacheUpdated?.Invoke();
                    }

                    // 设置下载完成并调用回调
                    isDownloadComplete = true;
                    OnDownloadComplete?.Invoke();
                }
                else
                {
                    Debug.LogError("Failed to parse API response or no data available");
                    requestFailed = true;
                }
            }
        }

        isDownloading = false;

        // 如果请求失败，尝试重试
        if (requestFailed)
        {
            // A refresh that fails while cached ads are shown does not retry. It completes again
            // with the cached ads.
            if (isUsingCachedData)
            {
                // 如果正在使用缓存数据且更新失败，继续使用缓存
                Debug.Log("Network request failed, continuing to use cached data");
                isDownloadComplete = true;
                OnDownloadComplete?.Invoke();
            }
            else if (currentRetryCount < maxRetryAttempts)
            {
                isRetrying = true;
                currentRetryCount++;
                Debug.Log($"Prepare to retry the download, Retry in {retryInterval} seconds (Try {currentRetryCount}/{maxRetryAttempts})");

                // 协程等待重试间隔
                yield return new WaitForSeconds(retryInterval);

                // 继续尝试重新下载
                StartCoroutine(DownloadGameAds(currentBrand, currentLang, currentGameID, currentNum));
            }
            else
            {
                Debug.LogError($"Maximum number of retries reached ({maxRetryAttempts}), Download Failed");
                isRetrying = false;

                // 尝试使用缓存数据作为备用
                if (hasCachedData && !isUsingCachedData)
                {
                    Debug.Log("Network requests failed, attempt to use cached data");
                    if (LoadCachedData())
                    {
                        isUsingCachedData = true;
                        isDownloadComplete = true;
                        OnCacheLoaded?.Invoke();
                        OnDownloadComplete?.Invoke();
                    }
                    else
                    {
                        OnRetryFailed?.Invoke();
                    }
                }
                else
                {
                    // 触发重试失败事件
                    OnRetryFailed?.Invoke();
                }
            }
        }
        else
        {
            // 请求成功，重置重试状态
            currentRetryCount = 0;
            isRetrying = false;
        }
    }

    /// <summary>
    /// 预下载所有广告图片
    /// </summary>
    private IEnumerator PreloadAllImages()
    {
        // Images load one after another, each awaited in turn. Ads without an image URL are
        // skipped and not counted as failures.
        int failedImageCount = 0;

        for (int i = 0; i < gameAds.Count; i++)
        {
            if (!string.IsNullOrEmpty(gameAds[i].image))
            {
                bool imageSuccess = true;

                // 启动下载并等待完成
                yield return StartCoroutine(DownloadImage(gameAds[i], (success) => {
                    imageSuccess = success;
                }));

                if (!imageSuccess)
                {
                    failedImageCount++;
                }
            }
        }

        // 如果所有图片都下载失败，记录警告
        if (failedImageCount == gameAds.Count && gameAds.Count > 0)
        {
            Debug.LogWarning("All images failed to download");
        }
    }

    /// <summary>
    /// 下载单个广告图片
    /// </summary>
    private IEnumerator DownloadImage(GameAdInfo adInfo, Action<bool> callback = null)
    {
        // The callback receives true only after a resized texture has been stored in adInfo.
        bool success = false;

        if (string.IsNullOrEmpty(adInfo.image))
        {
            Debug.LogWarning($"AD '{adInfo.title}' The URL of the image is empty.");
            callback?.Invoke(false);
            yield break;
        }

        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(adInfo.image))
        {
            Debug.Log($"Download Images: {adInfo.image}");

            // 设置下载处理器
            www.downloadHandler = new DownloadHandlerTexture(true);

            // 设置超时
            www.timeout = 10;

            yield return www.SendWebRequest();

            if (www.result == UnityWebRequest.Result.ConnectionError ||
                www.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.LogError($"Failed to download image: {adInfo.image} - {www.error}");
                success = false;
            }
            else
            {
                try
                {
                    Texture2D originalTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;

                    // 创建正确格式的新纹理
                    Texture2D correctTexture = new Texture2D(
                        originalTexture.width,
                        originalTexture.height,
                        TextureFormat.RGBA32,
                        false
                    );

                    // 复制像素数据
                    correctTexture.SetPixels(originalTexture.GetPixels());
                    correctTexture.Apply(false, false);

                    // 设置过滤模式为双线性
                    correctTexture.filterMode = FilterMode.Bilinear;

                    if (correctTexture != null)
                    {
                        // 高质量缩放
                        adInfo.imageTexture = ResizeTextureHighQuality(correctTexture, imageWidth, imageHeight);
                        Destroy(correctTexture);
                        Destroy(originalTexture);
                        Debug.Log($"image '{adInfo.title}' Download successfully, resize to: {adInfo.imageTexture.width}x{adInfo.imageTexture.height}");
                        success = true;
                    }
                    else
                    {
                        Debug.LogWarning($"The downloaded image is empty: {adInfo.image}");
                        success = false;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError($"An error occurred while processing the image: {e.Message}");
                    success = false;
                }
            }

            // 释放资源
            www.Dispose();
            callback?.Invoke(success);
        }
    }

    /// <summary>
    /// 高质量纹理缩放
    /// </summary>
    private Texture2D ResizeTextureHighQuality(Texture2D source, int targetWidth, int targetHeight)
    {
        // 创建渲染目标
        RenderTexture rt = new RenderTexture(targetWidth, targetHeight, 0, RenderTextureFormat.ARGB32);
        // The resize draws the source into a render target of the target size and reads it back
        // into a new texture.
        rt.filterMode = FilterMode.Bilinear;
        rt.antiAliasing = 4; // 4x抗锯齿
        RenderTexture previousActive = RenderTexture.active;
        // ReadPixels copies from the active render target, so rt has to stay active until after
        // the read. The previous target is restored afterwards.
        RenderTexture.active = rt;

        // 清除渲染目标
        GL.Clear(true, true, Color.clear);

        // 使用高质量混合
        Graphics.Blit(source, rt);

        // 创建目标纹理
        Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);
        result.filterMode = FilterMode.Bilinear;

        // 读取渲染目标内容
        result.ReadPixels(new Rect(0, 0, targetWidth, targetHeight), 0, 0);
        result.Apply(false, false);

        // 清理
        RenderTexture.active = previousActive;
        // Frees the GPU copy. The returned Texture2D holds its own pixels.
        rt.Release();
        Destroy(rt);

        return result;
    }

    /// <summary>
    /// 获取广告点击链接
    /// </summary>
    public string GetAdClickLink(string link, string title)
    {
        // A null or empty link returns null, so callers must check before opening it.
        if (!string.IsNullOrEmpty(link))
        {
            return link;
        }

        return null;
    }

    /// <summary>
    /// 清除缓存数据
    /// </summary>
    public void ClearCache()
    {
        // Wipes both the in-memory ads and the file. A download still running can write a new file
        // and set hasCachedData again when it succeeds.
        isDownloadComplete = false;
        gameAds.Clear();

        // 删除缓存文件
        DeleteCachedData();

        // 更新缓存状态
        hasCachedData = false;
        isUsingCachedData = false;
    }

    /// <summary>
    /// 重置重试状态（用于手动重试）
    /// </summary>
    public void ResetRetryStatus()
    {
        // Resets only the counters. No download is started.
        currentRetryCount = 0;
        isRetrying = false;
    }

    /// <summary>
    /// 停止当前的重试过程
    /// </summary>
    public void StopRetrying()
    {
        // Does nothing unless a retry is pending. isRetrying is set on the first failure and
        // cleared on success, on giving up, or by a new fetch.
        if (isRetrying)
        {
            Debug.Log("Stop Retrying");
            isRetrying = false;
            // With the count at the limit, any later failure in this chain gives up at once.
            currentRetryCount = maxRetryAttempts; // 设置为最大值阻止进一步重试

            // 停止所有协程
            StopAllCoroutines();
            isDownloading = false;

            // 使用缓存数据作为备用
            if (hasCachedData && !isUsingCachedData && LoadCachedData())
            {
                isUsingCachedData = true;
                isDownloadComplete = true;
                OnCacheLoaded?.Invoke();
                OnDownloadComplete?.Invoke();
            }
            else
            {
                // 触发重试失败事件
                OnRetryFailed?.Invoke();
            }
        }
    }

    #region 本地缓存系统

    /// <summary>
    /// 保存广告数据到本地文件
    /// </summary>
    private void SaveAdsData()
    {
        try
        {
            // 创建要保存的数据结构
            SavedGameAdsData savedData = new SavedGameAdsData();
            // Stores the request parameters together with a Unix timestamp in seconds, which
            // IsCacheExpired later compares against.
            savedData.savedBrand = currentBrand;
            savedData.savedLang = currentLang;
            savedData.savedGameID = currentGameID;
            savedData.savedNum = currentNum;
            savedData.timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // 转换广告数据为可保存的格式（移除Texture2D对象）
            foreach (GameAdInfo adInfo in gameAds)
            {
                SavedGameAdInfo savedAdInfo = new SavedGameAdInfo
                {
                    appId = adInfo.appId,
                    title = adInfo.title,
                    image = adInfo.image,
                    link = adInfo.link,
                    // 将Texture2D转换为可序列化的数据
                    imageData = adInfo.imageTexture != null ? ImageToByteArray(adInfo.imageTexture) : null
                };

                savedData.savedAds.Add(savedAdInfo);
            }

            // 保存到文件
            string json = JsonUtility.ToJson(savedData);
            File.WriteAllText(saveFilePath, json);

            Debug.Log($"Game Ads data saved to: {saveFilePath}");
            // Set only after the write succeeds. A failed save is logged and leaves the flag as it
            // was.
            hasCachedData = true;
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to save game ads data: {e.Message}");
        }
    }

    /// <summary>
    /// 从本地文件加载广告数据
    /// </summary>
    private bool LoadCachedData()
    {
        try
        {
            var savedData = LoadSavedGameAdsData();
            // A missing, unreadable or empty cache returns false before gameAds is cleared, so the
            // ads on screen stay in place.
            if (savedData == null || savedData.savedAds == null || savedData.savedAds.Count == 0)
            {
                Debug.LogWarning("No cached data available or cached data is invalid");
                return false;
            }

            // 转换回GameAdInfo对象
            gameAds.Clear();
            foreach (SavedGameAdInfo savedAdInfo in savedData.savedAds)
            {
                GameAdInfo adInfo = new GameAdInfo
                {
                    appId = savedAdInfo.appId,
                    title = savedAdInfo.title,
                    image = savedAdInfo.image,
                    link = savedAdInfo.link
                };

                // 如果有保存的图片数据，转换回Texture2D
                if (savedAdInfo.imageData != null && savedAdInfo.imageData.Length > 0)
                {
                    adInfo.imageTexture = ByteArrayToImage(savedAdInfo.imageData, imageWidth, imageHeight);
                }

                gameAds.Add(adInfo);
            }

            // 恢复最后一次获取的广告参数; a fetch's own parameters are kept
            if (currentBrand == null)
            {
                currentBrand = savedData.savedBrand;
                currentLang = savedData.savedLang;
                currentGameID = savedData.savedGameID;
                currentNum = savedData.savedNum;
            }

            Debug.Log($"Loaded {gameAds.Count} cached ads from: {saveFilePath}");
            // True only when at least one ad was restored.
            return gameAds.Count > 0;
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to load cached game ads data: {e.Message}");
            return false;
        }
    }

    /// <summary>
    /// 加载保存的广告数据
    /// </summary>
    private SavedGameAdsData LoadSavedGameAdsData()
    {
        try
        {
            // A missing file or any read or parse error gives null, which callers treat as no
            // cache.
            if (!File.Exists(saveFilePath))
            {
                Debug.LogWarning($"Cache file does not exist: {saveFilePath}");
                return null;
            }

            string json = File.ReadAllText(saveFilePath);
            return JsonUtility.FromJson<SavedGameAdsData>(json);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to load saved game ads data: {e.Message}");
            return null;
        }
    }

    /// <summary>
    /// 删除缓存的数据
    /// </summary>
    private void DeleteCachedData()
    {
        try
        {
            if (File.Exists(saveFilePath))
            {
                File.Delete(saveFilePath);
                Debug.Log($"Deleted cache file: {saveFilePath}");
            }
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to delete cache file: {e.Message}");
        }
    }

    /// <summary>
    /// 将Texture2D转换为字节数组
    /// </summary>
    private byte[] ImageToByteArray(Texture2D texture)
    {
        // Encodes the already resized texture, so the stored PNG is imageWidth by imageHeight.
        return texture.EncodeToPNG();
    }

    /// <summary>
    /// 将字节数组转换回Texture2D
    /// </summary>
    private Texture2D ByteArrayToImage(byte[] byteArray, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        texture.filterMode = FilterMode.Bilinear; // 设置过滤模式
        // LoadImage replaces the texture's size and pixels with the decoded PNG, so the width and
        // height passed in are only a starting size.
        texture.LoadImage(byteArray);
        return texture;
    }

    /// <summary>
    /// 检查缓存是否过期
    /// </summary>
    private bool IsCacheExpired(SavedGameAdsData savedData)
    {
        // With no saved data, the cache counts as expired, so no early completion is fired.
        if (savedData == null)
        {
            return true;
        }

        long currentTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        long cacheAge = currentTime - savedData.timestamp;
        long maxAgeSeconds = maxCacheAgeHours * 3600;

        // Example: a cache 90000 seconds old with a 24-hour limit of 86400 seconds is expired. An
        // age of exactly 86400 is not.
        return cacheAge > maxAgeSeconds;
    }

    /// <summary>
    /// 刷新缓存数据
    /// </summary>
    public void RefreshCache()
    {
        if (!isDownloading)
        {
            // Clearing this flag sends a failed refresh through the retry path instead of the
            // cached fallback.
            isUsingCachedData = false;
            // Uses the last stored parameters, which are null before any fetch or cache load and
            // then go out empty.
            StartCoroutine(DownloadGameAds(currentBrand, currentLang, currentGameID, currentNum));
        }
    }

    /// <summary>
    /// 设置是否使用本地缓存
    /// </summary>
    public void SetUseLocalCache(bool useCache)
    {
        // Takes effect on the next FetchGameAds call. A fetch already running is unchanged.
        useLocalCacheIfAvailable = useCache;
    }

    /// <summary>
    /// 设置最大缓存时间
    /// </summary>
    public void SetMaxCacheAge(long hours)
    {
        // Checked only when a fetch starts from the cache. A value of 0 expires any cache older
        // than one second.
        maxCacheAgeHours = hours;
    }

    #endregion
}
