// Stand-in of the Unity engine (UnityEngine.Networking): UnityWebRequest does real HTTP through System.Net.Http.
// The request runs on a worker task; its AsyncOperation is completed by Engine's frame loop once the response is in,
// so the frame is never blocked. A file:// URL is read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true });

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation operation;
        Task<Response> pending;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        /// <summary>What the worker task brings back; applied on the main thread.</summary>
        sealed class Response
        {
            public long code;
            public byte[] body;
            public Dictionary<string, string> headers;
            public string error;
            public Result result;
        }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { this.uri = uri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri { get => string.IsNullOrEmpty(url) ? null : new Uri(url); set => url = value?.OriginalString; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }

        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone { get; private set; }

        #region Factories

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        /// <summary>The whole string is escaped and sent as a form body, as Unity does.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(postData))
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData)))
                    { contentType = "application/x-www-form-urlencoded" };
            return request;
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType };
            return request;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                byte[] data = formData.data;
                if (data.Length > 0) request.uploadHandler = new UploadHandlerRaw(data) { contentType = formData.headers["Content-Type"] };
            }
            return request;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            if (formFields != null)
                foreach (var pair in formFields) form.AddField(pair.Key, pair.Value);
            return Post(uri, form);
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");

        #endregion

        #region Headers

        public void SetRequestHeader(string name, string value)
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            requestHeaders[name] = value;
        }

        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out string v) ? v : null;


        #endregion

        #region Sending

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            if (string.IsNullOrEmpty(url))
            {
                pending = Task.FromResult(new Response { error = "Cannot resolve destination host", result = Result.ConnectionError });
            }
            else
            {
                string verb = method ?? kHttpVerbGET;
                string target = url;
                var headers = requestHeaders.ToList();
                byte[] body = uploadHandler?.data;
                string contentType = uploadHandler?.contentType;
                int seconds = timeout;
                CancellationToken token = cancel.Token;
                pending = Task.Run(() => Perform(verb, target, headers, body, contentType, seconds, token));
            }
            operation.ready = () => pending.IsCompleted;
            operation.work = Finish;
            Engine.QueueOperation(operation);
            return operation;
        }

        static async Task<Response> Perform(string verb, string target, List<KeyValuePair<string, string>> headers, byte[] body,
            string contentType, int timeoutSeconds, CancellationToken token)
        {
            try
            {
                var address = new Uri(target, UriKind.Absolute);
                if (address.IsFile)
                {
                    string path = address.LocalPath;
                    if (!File.Exists(path)) return new Response { error = "Cannot connect to destination host", result = Result.ConnectionError };
                    return new Response { code = 0, body = File.ReadAllBytes(path), headers = new Dictionary<string, string>(), result = Result.Success };
                }
                using var message = new HttpRequestMessage(new HttpMethod(verb), address);
                if (body != null)
                {
                    message.Content = new ByteArrayContent(body);
                    if (!string.IsNullOrEmpty(contentType)) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                }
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
                var responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in reply.Headers.Concat(reply.Content.Headers))
                    responseHeaders[h.Key] = string.Join(", ", h.Value);
                int code = (int)reply.StatusCode;
                var response = new Response { code = code, body = data, headers = responseHeaders, result = Result.Success };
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
            responseHeaders = response.headers;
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
            uploadHandler?.Dispose();
            if (!isDone && operation != null) cancel.Cancel();
        }
    }

    public class DownloadHandler : IDisposable
    {
        byte[] received;
        internal string processingError;

        public bool isDone { get; private set; }
        public byte[] data => GetData();
        public string text => GetText();
        public string error => processingError;

        protected virtual byte[] GetData() => received;
        protected virtual string GetText() => received == null ? null : Encoding.UTF8.GetString(received);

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
            isDone = true;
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
        public DownloadHandlerTexture(bool readable) { }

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
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public float progress => 0f;
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
            => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
    }
}

namespace UnityEngine
{
    /// <summary>Form fields sent URL-encoded.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f =>
            Networking.UnityWebRequest.EscapeURL(f.Key) + "=" + Networking.UnityWebRequest.EscapeURL(f.Value))));
    }
}
