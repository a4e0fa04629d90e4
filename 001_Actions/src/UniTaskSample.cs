/*
 * Backs the bug-report form: it captures the game camera, moves focus between fields on Enter, and
 * posts the report as a forum thread through a webhook. CreateBugReportTheadToForum validates the
 * title and description and builds the message from system info, game data and the description. It
 * attaches a fresh capture, the console log and a system-info text, plus the save file when the
 * PlayMaker save path points to an existing file, and requests zip compression. After a successful
 * post, OnComplete packs the resulting message link and the report into base64 JSON and opens the
 * worker's success URL.
 */
using DiscordWebhook;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.Text;

public class UniTaskSample : MonoBehaviour
{
  // Features
  /// <summary>
  /// Cloudflare Worker 代理 URL，用於重定向到 Discord 頻道
  /// </summary>
  private const string cloudflareWorkerUrl = "https://bug-report-worker.example";
  /// <summary>
  /// Discord 社群邀請連結
  /// </summary>
  private const string discordInviteLink = "https://discord.gg/INVITE_CODE";
  /// <summary>
  /// Discord 論壇 Webhook URL
  /// </summary>
  public const string forumWebhookUrl = "https://discord.com/api/webhooks/WEBHOOK_ID/WEBHOOK_TOKEN";
  /// <summary>
  /// Discord 伺服器 ID
  /// </summary>
  public const string serverId = "SERVER_ID";
  public ulong[] forumTagIds = new ulong[] { 1429762141161783386, 1429762165753249812 };

  // Serialized fields
  public Image image_ScreenshotPreview; // 截圖預覽
  public InputField inputField_Title; // bug report 標題欄位
  public InputField inputField_Description; // bug report 說明欄位
  public Button btnEnter; // 回報按鈕
  public Button btnCancel; // 取消按鈕

  // Temporary data
  public Camera targetCamera;
  /// <summary>
  /// Layers in this mask are removed from the camera's culling mask only for the duration of
  /// CaptureNow.
  /// </summary>
  public LayerMask excludeLayer;
  public Texture2D texNow;
  public Sprite spriteNow;

  /// <summary>
  /// 抓目前遊戲畫面，依照可排除的 Layer 進行渲染（不會變更原圖像檔）
  /// </summary>
  /// <returns>Texture2D</returns>
  public Texture2D CaptureNow()
  {
    // Capture screen by camera (exclude UI or other layers)

    if (targetCamera == null)
      targetCamera = Camera.main;

    // Note: By default Camera.Render() does not include UI since UI is rendered in overlay mode,
    // but may include other objects in the specified layers. Here we temporarily disable
    // layers to exclude them.

    int w = targetCamera.pixelWidth;
    int h = targetCamera.pixelHeight;

    // Save current settings
    int oldMask = targetCamera.cullingMask;
    RenderTexture oldActive = RenderTexture.active;
    RenderTexture oldTarget = targetCamera.targetTexture;

    // Exclude specified layers
    targetCamera.cullingMask = oldMask & ~excludeLayer.value;

    // Create temporary RenderTexture
    RenderTexture rt = RenderTexture.GetTemporary(w, h, 24, RenderTextureFormat.ARGB32);

    Texture2D result = null;
    // The finally block restores the mask, target texture and active texture even if rendering or
    // reading throws, so the camera renders normally afterwards.
    try
    {
      // Set as target
      targetCamera.targetTexture = rt;
      // Execute camera rendering (manual render)
      targetCamera.Render();

      // Read pixels
      RenderTexture.active = rt;
      result = new Texture2D(w, h, TextureFormat.RGBA32, false);
      // ReadPixels copies from RenderTexture.active, which is why rt is made active first; Apply
      // uploads the read pixels so the texture can be drawn.
      result.ReadPixels(new Rect(0, 0, w, h), 0, 0);
      result.Apply();
    }
    finally
    {
      // Restore camera settings and release resources
      targetCamera.cullingMask = oldMask;
      targetCamera.targetTexture = oldTarget;
      RenderTexture.active = oldActive;
      RenderTexture.ReleaseTemporary(rt);
    }

    // Each call allocates a new Texture2D that Unity does not free by itself; Open destroys its
    // previous one before capturing again.
    return result;


  }
  public void Start()
  {
    // Register InputField onSubmit callbacks
    inputField_Title.onSubmit.AddListener(OnInputField_TitleSubmit);
    // Together, these handlers make Enter walk focus from the title to the description and then to
    // the send button.
    inputField_Description.onSubmit.AddListener(OnInputField_DescriptionSubmit);
  }

  /// <summary>
  /// 回車
  /// </summary>
  public void OnInputField_TitleSubmit(string value)
  {
    EventSystem.current.SetSelectedGameObject(inputField_Description.gameObject);
  }

  public void OnInputField_DescriptionSubmit(string value)
  {
    EventSystem.current.SetSelectedGameObject(btnEnter.gameObject);
  }

  public void Open()
  {

    EventSystem.current.SetSelectedGameObject(inputField_Title.gameObject);
    // A new texture and sprite are made on every open; the earlier ones are destroyed first.
    if (texNow != null)
    {
      Destroy(spriteNow);
      Destroy(texNow);
    }
    texNow = CaptureNow();
    // The sprite covers the whole capture and has a centred pivot.
    spriteNow = Sprite.Create(texNow, new Rect(0, 0, texNow.width, texNow.height), new Vector2(0.5f, 0.5f));
    image_ScreenshotPreview.sprite = spriteNow;
  }
  public void Close()
  {
    // Only the text is cleared; the preview texture and sprite stay until the next Open replaces
    // them.
    inputField_Title.text = "";
    inputField_Description.text = "";
  }
  public bool CreateBugReportTheadToForum()
  {
    // Runs when the webhook request finishes; a failed result is not handled here, and only a
    // successful post opens the success URL.
    void OnComplete(WebhookResponseResult result)
    {
      if (result.isSuccess)
      {
        Debug.Log("[Webhook] Sending successful！");
        try
        {
          // 解析 Discord 回應
          var dict = MiniJSON.Deserialize(result.response.ToString()) as Dictionary<string, object>;
          string msgUrl = "";

          // 方法1: 使用 Discord API 返回的 channel_id (推薦)
          if (dict != null && dict.ContainsKey("id") && dict.ContainsKey("channel_id"))
          {
            string msgId = dict["id"].ToString();
            string channelId = dict["channel_id"].ToString();
            // Builds a jump link from the server id plus the channel and message ids returned by
            // the post.
            msgUrl = $"https://discord.com/channels/{serverId}/{channelId}/{msgId}";
          }
          // 方法2: 備用 - 如果 API 返回了 message_url
          else if (dict != null && dict.ContainsKey("message_url"))
          {
            msgUrl = dict["message_url"].ToString();
          }

          // 組裝帶給 Workers 的完整資訊
          var info = new Dictionary<string, object>
          {
            { "invite", discordInviteLink },
            { "msg", msgUrl },
            { "rpt_title", inputField_Title.text}
          };

          // 描述可能很長，限制一下長度（避免 URL 過長）
          string trimmedDesc = inputField_Description.text;
          if (trimmedDesc.Length > 500)
          {
            // Example: a 620-character description becomes its first 500 characters plus "...",
            // 503 characters in all.
            trimmedDesc = trimmedDesc.Substring(0, 500) + "...";
          }
          info.Add("rpt_desc", trimmedDesc);

          // 序列化成 JSON 後轉成 URL 安全格式 base64（避免 Unity 的 Base64 中的「+」和「=」被 URL 編碼問題）
          string infoJson = MiniJSON.Serialize(info);
          // Standard base64 can contain '+', '/' and '=', so EscapeURL percent-encodes them (for
          // example, '+' becomes %2B) before the value enters the query string.
          string b64 = UnityWebRequest.EscapeURL(Convert.ToBase64String(Encoding.UTF8.GetBytes(infoJson)));

          // 把參數傳到 Cloudflare Worker 的 /success
          string redirectUrl = $"{cloudflareWorkerUrl}/success?q={b64}";
          Debug.Log($"[Webhook] Open the URL: {redirectUrl}");
          Application.OpenURL(redirectUrl);
        }
        catch (Exception e)
        {
          Debug.LogError($"[Webhook] Error: {e.Message}");
          // 回退: 如果出錯，直接跳到頻道（終止展示錯誤頁）
          Application.OpenURL($"{cloudflareWorkerUrl}/success");
        }
      }
    }

    // 檢查必填欄位
    if (string.IsNullOrEmpty(inputField_Title.text))
    {
      Debug.LogWarning("[BugReport] Please enter a title for the bug report.");
      EventSystem.current.SetSelectedGameObject(inputField_Title.gameObject);
      return false;
    }

    if (string.IsNullOrEmpty(inputField_Description.text))
    {
      Debug.LogWarning("[BugReport] Please enter a description for the bug report.");
      EventSystem.current.SetSelectedGameObject(inputField_Description.gameObject);
      return false;
    }

    // GameData.SteamDemoVersion decides whether this tag set or the demo set below goes on the
    // thread.
    ulong[] forumTagIds = new ulong[] { 1429762141161783386, 1430470604904992859 };
    // Demo 版本使用的標籤
    ulong[] forumTagIdsDemo = new ulong[] { 1429762141161783386, 1463442684470497340 };

    // 取得回報內容，並添加轉發到 Worker / Discord 的系統資訊
    string threadName = inputField_Title.text;
    // The thread name gets the product name as a prefix, followed by " - " and the typed title.
    string msgTitle = Application.productName + " - " + threadName;
    string msgDesc = "\nDescription:\n" + inputField_Description.text;
    // Order of the message body: the system info list, the game data list, then the description
    // under its own heading.
    string msgContent = "#System Info:\n" + SystemInfoHelper.GetSystemInfoInMarkdownList()
                        + GetGameDataList()
                        + msgDesc;

    HutongGames.PlayMaker.FsmString ssaveFsm;
    HutongGames.PlayMaker.FsmString saveKeyFsm;
    string saveFolderPath = "";
    bool isSaveFile_Found = false;
    // Any exception while reading the PlayMaker globals or checking the file is only logged,
    // leaving isSaveFile_Found false, so the report goes out without the save.
    try
    {
      ssaveFsm = HutongGames.PlayMaker.FsmVariables.GlobalVariables.FindFsmString("System_SavePath");
      saveKeyFsm = HutongGames.PlayMaker.FsmVariables.GlobalVariables.FindFsmString("System_SaveKey");
      if (ssaveFsm != null && !string.IsNullOrEmpty(ssaveFsm.Value))
      {
        // The global's value is resolved under GameData.SavePath, and the file is attached only if
        // it exists there.
        saveFolderPath = System.IO.Path.Combine(GameData.SavePath, ssaveFsm.Value);
        if (System.IO.File.Exists(saveFolderPath))
        {
          Debug.Log($"[BugReport] 附加 EasySave3 檔案：{saveFolderPath}");
          isSaveFile_Found = true;
        }
        else
        {
          Debug.LogWarning($"[BugReport] 找不到指定的存檔檔案：{saveFolderPath}");
        }
      }
      else
      {
        Debug.LogWarning("[BugReport] PlayMaker 公共變數 Systim_SavePath 為空，略過附加。");
      }

      if (saveKeyFsm != null)
      {
        Debug.Log("[BugReport] SaveKey is set.");
      }
    }
    catch (Exception e)
    {
      Debug.LogWarning($"[BugReport] 嘗試附加 EasySave3 存檔時發生例外：{e.Message}");
    }
    ulong[] currentForumTagIds = new ulong[0];
    if (!GameData.SteamDemoVersion)
    {
      currentForumTagIds = forumTagIds;
    }
    else
    {
      currentForumTagIds = forumTagIdsDemo;
    }
    // The two builders differ only in attaching the save file; both take a new capture rather than
    // reusing the preview.
    if (isSaveFile_Found)
    {
      var builder = WebhookBuilder.CreateForum(forumWebhookUrl)
        .SetThreadName(msgTitle)
        .SetContent(msgContent)
        .AddTags(currentForumTagIds)
        .SetAttachedImage(CaptureNow())
        .AddFile(Application.consoleLogPath)
        .AddFile(saveFolderPath)
        .AddFile("systemInfo.txt", Encoding.UTF8.GetBytes(SystemInfoHelper.GetSystemInfoInMarkdownList()))
        .SetCompressAllFilesToZip(true, "LogFiles");
      // OnComplete is passed as the callback and is the only place where the outcome of the post
      // is handled.
      builder.ExecuteCoroutine(this, OnComplete);
    }
    else
    {
      var builder = WebhookBuilder.CreateForum(forumWebhookUrl)
        .SetThreadName(msgTitle)
        .SetContent(msgContent)
        .AddTags(currentForumTagIds)
        .SetAttachedImage(CaptureNow())
        .AddFile(Application.consoleLogPath)
        .AddFile("systemInfo.txt", Encoding.UTF8.GetBytes(SystemInfoHelper.GetSystemInfoInMarkdownList()))
        .SetCompressAllFilesToZip(true, "LogFiles");
      builder.ExecuteCoroutine(this, OnComplete);
    }

    // True means the request was started, not that it succeeded.
    return true;
  }


  /// <summary>
  /// Builds a markdown list of the game version, the player position read from a PlayMaker Vector2
  /// global, and the local report time; time parts are not zero-padded, so 9:05 prints as 9:5.
  /// </summary>
  public static string GetGameDataList()
  {
    DateTime time = DateTime.Now;

    int year = time.Year;
    int month = time.Month;
    int day = time.Day;
    int hour = time.Hour;
    int minute = time.Minute;
    return $"\n* Game Version: {Application.version}\n" +
           $"* PlayerPosition: {HutongGames.PlayMaker.FsmVariables.GlobalVariables.FindFsmVector2("Delilah_Position2D").Value.x} , {HutongGames.PlayMaker.FsmVariables.GlobalVariables.FindFsmVector2("Delilah_Position2D").Value.y}\n" +
           $"* Time Reported: {year}/{month}/{day} {hour}:{minute}\n";
  }

  protected class WebhookSampleFormPayload
  {
    public string title = "title";
    public string content = "content";
    public string username = "username";
  }

  protected WebhookSampleFormPayload m_Payload = new WebhookSampleFormPayload();
}
