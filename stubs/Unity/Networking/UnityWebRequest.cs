// Stand-in for UnityEngine.Networking.UnityWebRequest and UnityWebRequestTexture: real HTTP through
// HttpClient on a background task (counted by UnityHost.BeginIO/EndIO), every address passed through
// UNITY_URL_MAP; SendWebRequest's operation is what a coroutine yields on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private HttpContent content;
        private UnityWebRequestAsyncOperation operation;
        private volatile bool disposed;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds before the request is dropped as a connection error; 0 = no limit.</summary>
        public int timeout { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => operation != null && operation.isDone;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), content = formData.ToContent() };
        }

        /// <summary>Escapes for a URL query as Unity does: UTF-8, spaces as '+', lower-case hex.</summary>
        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; create a new one.");
            }
            operation = new UnityWebRequestAsyncOperation(this);
            // Unlike Unity, which sends to url exactly as set, the address is rewritten by
            // UrlMap.Apply first, so a request can reach a different host and port while the url
            // property keeps the unmapped value.
            var message = new HttpRequestMessage(new HttpMethod(method), UrlMap.Apply(url)) { Content = content };
            int seconds = timeout;
            UnityHost.BeginIO();
            Task.Run(() => Send(message, seconds));
            return operation;
        }

        private async Task Send(HttpRequestMessage message, int seconds)
        {
            try
            {
                if (seconds > 0)
                {
                    cancel.CancelAfter(TimeSpan.FromSeconds(seconds));
                }
                using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    responseCode = (long)response.StatusCode;
                    if (responseCode >= 400)
                    {
                        error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                        result = Result.ProtocolError;
                        downloadHandler?.Receive(body);
                    }
                    else if (downloadHandler != null && !downloadHandler.Receive(body))
                    {
                        error = "Data Processing Error, see Download Handler error";
                        result = Result.DataProcessingError;
                    }
                    else
                    {
                        result = Result.Success;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                error = disposed ? "Request aborted" : "Request timeout";
                result = Result.ConnectionError;
            }
            catch (Exception e)
            {
                error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
                result = Result.ConnectionError;
            }
            finally
            {
                message.Dispose();
                operation.Finish();
                UnityHost.EndIO();
            }
        }

        /// <summary>Drops the request; one still in flight is aborted.</summary>
        public void Dispose()
        {
            // A finished or unsent request is left as it is, so its result, error and download
            // handler stay readable after Dispose; Unity frees the request and, by default, its
            // download handler, so reading them after Dispose fails there.
            if (operation != null && !operation.isDone)
            {
                disposed = true;
                cancel.Cancel();
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private volatile bool done;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        public override bool isDone
        {
            get { return done; }
            internal set { done = value; }
        }

        internal void Finish()
        {
            done = true;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture(true) };
        }
    }
}
