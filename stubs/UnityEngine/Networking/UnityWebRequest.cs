// Stand-in of the Unity engine (UnityEngine.Networking): UnityWebRequest does real HTTP through System.Net.Http.
// The request runs on a worker task; its AsyncOperation is completed by Engine's frame loop once the response is in,
// so the frame is never blocked. A file:// URL is read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        /// <summary>
        /// The shared client follows redirects up to the HttpClientHandler default of 50, while
        /// Unity's redirectLimit defaults to 32.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true });

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;
        Task<Response> pending;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        /// <summary>What the worker task brings back; applied on the main thread.</summary>
        sealed class Response
        {
            public long code;
            public byte[] body;
            public string error;
            public Result result;
        }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        internal UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
        }

        public string url { get; set; }
        public Uri uri { get => string.IsNullOrEmpty(url) ? null : new Uri(url); set => url = value?.OriginalString; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }

        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone { get; private set; }

        #region Factories

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer());

        #endregion

        #region Headers

        public void SetRequestHeader(string name, string value)
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            // Any name is stored here. Unity refuses reserved headers such as Content-Length or
            // Host, which cannot be given custom values there.
            requestHeaders[name] = value;
        }

        #endregion

        #region Sending

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            operation = new UnityWebRequestAsyncOperation();
            if (string.IsNullOrEmpty(url))
            {
                pending = Task.FromResult(new Response { error = "Cannot resolve destination host", result = Result.ConnectionError });
            }
            else
            {
                string verb = method ?? kHttpVerbGET;
                string target = url;
                var headers = requestHeaders.ToList();
                int seconds = timeout;
                CancellationToken token = cancel.Token;
                pending = Task.Run(() => Perform(verb, target, headers, seconds, token));
            }
            operation.ready = () => pending.IsCompleted;
            operation.work = Finish;
            Engine.QueueOperation(operation);
            return operation;
        }

        static async Task<Response> Perform(string verb, string target, List<KeyValuePair<string, string>> headers,
            int timeoutSeconds, CancellationToken token)
        {
            try
            {
                var address = new Uri(target, UriKind.Absolute);
                if (address.IsFile)
                {
                    string path = address.LocalPath;
                    if (!File.Exists(path)) return new Response { error = "Cannot connect to destination host", result = Result.ConnectionError };
                    return new Response { code = 0, body = File.ReadAllBytes(path), result = Result.Success };
                }
                using var message = new HttpRequestMessage(new HttpMethod(verb), address);
                foreach (var header in headers)
                {
                    if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                    if (message.Content == null) message.Content = new ByteArrayContent(Array.Empty<byte>());
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(token);
                if (timeoutSeconds > 0) timeoutSource.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                using HttpResponseMessage reply = await client.SendAsync(message, timeoutSource.Token).ConfigureAwait(false);
                byte[] data = await reply.Content.ReadAsByteArrayAsync(timeoutSource.Token).ConfigureAwait(false);
                int code = (int)reply.StatusCode;
                var response = new Response { code = code, body = data, result = Result.Success };
                if (code >= 400)
                {
                    response.result = Result.ProtocolError;
                    response.error = "HTTP/1.1 " + code + " " + reply.ReasonPhrase;
                }
                return response;
            }
            catch (OperationCanceledException)
            {
                return new Response { error = token.IsCancellationRequested ? "Request aborted" : "Request timeout", result = Result.ConnectionError };
            }
            catch (HttpRequestException e)
            {
                return new Response { error = e.InnerException is System.Net.Sockets.SocketException ? "Cannot connect to destination host" : e.Message, result = Result.ConnectionError };
            }
            catch (Exception e)
            {
                return new Response { error = e.Message, result = Result.ConnectionError };
            }
        }

        /// <summary>On the main thread, from the frame loop: the response becomes visible to the game.</summary>
        void Finish()
        {
            Response response = pending.Result;
            responseCode = response.code;
            error = response.error;
            result = response.result;
            if (response.body != null && downloadHandler != null) downloadHandler.Receive(response.body, this);
            if (result == Result.Success && downloadHandler != null && downloadHandler.processingError != null)
            {
                result = Result.DataProcessingError;
                error = downloadHandler.processingError;
            }
            isDone = true;
        }

        #endregion

        public void Dispose()
        {
            downloadHandler?.Dispose();
            if (!isDone && operation != null) cancel.Cancel();
        }
    }

    public class DownloadHandler : IDisposable
    {
        byte[] received;
        internal string processingError;

        public byte[] data => received;
        public string text => received == null ? null : Encoding.UTF8.GetString(received);

        internal void Receive(byte[] body, UnityWebRequest request)
        {
            received = body;
            try
            {
                Process(body);
            }
            catch (Exception e)
            {
                processingError = e.Message;
            }
        }

        /// <summary>Turns the body into the handler's asset; an exception makes the request a data processing error.</summary>
        internal virtual void Process(byte[] body) { }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D loaded;

        public DownloadHandlerTexture() { }

        public Texture2D texture => loaded;

        internal override void Process(byte[] body)
        {
            var t = new Texture2D(2, 2);
            if (!t.LoadImage(body)) throw new InvalidDataException("Failed to decode the downloaded image");
            loaded = t;
        }
    }

    /// <summary>No asset bundles are built for the stand-in: the file is read and nothing is made of it.</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>
        /// Both arguments are ignored and no AssetBundle is made from the body. Unity's handler
        /// builds a bundle from the download and checks it against crc unless crc is 0.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
            => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture());
    }
}
