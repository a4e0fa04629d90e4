// Stand-in for the Discord webhook asset's WebhookBuilder: builds a forum post (thread name, content,
// tags, an image, files, optionally zipped into one) and sends it as one multipart/form-data POST
// (payload_json and files[n]) to the webhook with ?wait=true through UnityWebRequest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Networking;

namespace DiscordWebhook
{
    public class WebhookBuilder
    {
        private readonly string url;
        private readonly List<ulong> tags = new List<ulong>();
        private readonly List<(string name, byte[] data)> files = new List<(string, byte[])>();
        private string threadName;
        private string content = "";
        private byte[] image;
        private bool zipFiles;
        private string zipName;

        private WebhookBuilder(string url)
        {
            this.url = url;
        }

        /// <summary>A post that opens a new thread in a forum channel.</summary>
        public static WebhookBuilder CreateForum(string webhookUrl)
        {
            return new WebhookBuilder(webhookUrl);
        }

        public WebhookBuilder SetThreadName(string name)
        {
            threadName = name;
            return this;
        }

        public WebhookBuilder SetContent(string text)
        {
            content = text ?? "";
            return this;
        }

        public WebhookBuilder AddTags(params ulong[] tagIds)
        {
            tags.AddRange(tagIds ?? new ulong[0]);
            return this;
        }

        /// <summary>Attaches the texture as image.png.</summary>
        public WebhookBuilder SetAttachedImage(Texture2D texture)
        {
            image = texture != null ? texture.EncodeToPNG() : null;
            return this;
        }

        /// <summary>Attaches a file from disk; a missing file is skipped with a log line.</summary>
        public WebhookBuilder AddFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogWarning($"[Webhook] File not found, skipped: {path}");
                return this;
            }
            // Shared read, as the log file may still be open for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                files.Add((Path.GetFileName(path), memory.ToArray()));
            }
            return this;
        }

        public WebhookBuilder AddFile(string fileName, byte[] data)
        {
            files.Add((fileName, data ?? new byte[0]));
            return this;
        }

        /// <summary>Sends the added files as one zip of that name (".zip" added) instead of one by one.</summary>
        public WebhookBuilder SetCompressAllFilesToZip(bool compress, string name = "Files")
        {
            zipFiles = compress;
            zipName = name;
            return this;
        }

        public Coroutine ExecuteCoroutine(MonoBehaviour owner, Action<WebhookResponseResult> callback)
        {
            return owner.StartCoroutine(Send(callback));
        }

        private IEnumerator Send(Action<WebhookResponseResult> callback)
        {
            var payload = new Dictionary<string, object> { { "content", content } };
            if (!string.IsNullOrEmpty(threadName))
            {
                payload["thread_name"] = threadName;
            }
            if (tags.Count > 0)
            {
                payload["applied_tags"] = tags.ConvertAll(t => t.ToString());
            }
            var form = new WWWForm();
            form.AddField("payload_json", MiniJSON.Serialize(payload));
            var attachments = new List<(string name, byte[] data)>();
            if (image != null)
            {
                attachments.Add(("image.png", image));
            }
            if (zipFiles && files.Count > 0)
            {
                attachments.Add((zipName + ".zip", Zip()));
            }
            else
            {
                attachments.AddRange(files);
            }
            for (int i = 0; i < attachments.Count; i++)
            {
                form.AddBinaryData($"files[{i}]", attachments[i].data, attachments[i].name,
                    attachments[i].name.EndsWith(".png") ? "image/png" : "application/octet-stream");
            }
            string target = url + (url.Contains("?") ? "&" : "?") + "wait=true";
            using (UnityWebRequest request = UnityWebRequest.Post(target, form))
            {
                yield return request.SendWebRequest();
                var result = new WebhookResponseResult
                {
                    isSuccess = request.result == UnityWebRequest.Result.Success,
                    response = request.downloadHandler?.text ?? "",
                    error = request.error,
                    statusCode = request.responseCode
                };
                if (!result.isSuccess)
                {
                    Debug.LogError($"[Webhook] Sending failed: {request.error} {result.response}");
                }
                callback?.Invoke(result);
            }
        }

        private byte[] Zip()
        {
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    foreach (var (name, data) in files)
                    {
                        using (Stream entry = zip.CreateEntry(name).Open())
                        {
                            entry.Write(data, 0, data.Length);
                        }
                    }
                }
                return memory.ToArray();
            }
        }
    }
}
