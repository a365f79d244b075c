// Stand-in of the CI.HttpClient plug-in: sends real HTTP requests through System.Net.Http. Requests run in the
// background; their callbacks are delivered on the main thread, from the Update of a hidden MonoBehaviour
// (see ResponseDispatcher), as the game is single-threaded.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace CI.HttpClient
{
    public class HttpClient
    {
        /// <summary>
        /// One connection pool for every client. The server certificate is checked as the platform's web requests do:
        /// by ServicePointManager.ServerCertificateValidationCallback when the game sets one, else by the usual rules.
        /// </summary>
        private static readonly System.Net.Http.HttpClient transport = new System.Net.Http.HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = ValidateServerCertificate
        });

        /// <summary>Headers sent with every request of this client.</summary>
        public WebHeaderCollection Headers { get; } = new WebHeaderCollection();

        /// <summary>
        /// Posts the content to the uri. The callback gets, on the main thread, the response with its body as text and
        /// the full response as text: status line, headers and body, or the error when no response came.
        /// </summary>
        public void Post(Uri uri, FormUrlEncodedContent content, Action<HttpResponseMessage<string>, string> responseCallback)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = content.ToHttpContent()
            };
            Send(request, responseCallback);
        }

        private void Send(HttpRequestMessage request, Action<HttpResponseMessage<string>, string> responseCallback)
        {
            foreach (string name in Headers.AllKeys)
            {
                if (!request.Headers.TryAddWithoutValidation(name, Headers[name]))
                {
                    request.Content?.Headers.TryAddWithoutValidation(name, Headers[name]);
                }
            }

            // Taken now, on the main thread; a dispatcher destroyed before the answer comes (a test's Engine.Reset)
            // drops it.
            ResponseDispatcher dispatcher = ResponseDispatcher.Get();
            SendInBackground(request).ContinueWith(task =>
            {
                (HttpResponseMessage<string> response, string fullResponse) = task.Result;
                dispatcher.Enqueue(() => responseCallback?.Invoke(response, fullResponse));
            }, TaskScheduler.Default);
        }

        private static async Task<(HttpResponseMessage<string>, string)> SendInBackground(HttpRequestMessage request)
        {
            try
            {
                using (request)
                using (System.Net.Http.HttpResponseMessage answer = await transport.SendAsync(request).ConfigureAwait(false))
                {
                    string body = answer.Content == null ? "" : await answer.Content.ReadAsStringAsync().ConfigureAwait(false);
                    Exception exception = answer.IsSuccessStatusCode
                        ? null
                        : new HttpRequestException($"Response status code does not indicate success: {(int)answer.StatusCode} ({answer.ReasonPhrase}).");
                    var response = new HttpResponseMessage<string>(body, answer.StatusCode, exception);
                    return (response, FullResponse(answer, body));
                }
            }
            catch (Exception exception)
            {
                Exception cause = exception is AggregateException aggregate ? aggregate.GetBaseException() : exception;
                return (new HttpResponseMessage<string>(null, 0, cause), cause.ToString());
            }
        }

        private static string FullResponse(System.Net.Http.HttpResponseMessage answer, string body)
        {
            var text = new System.Text.StringBuilder();
            text.Append("HTTP/").Append(answer.Version).Append(' ').Append((int)answer.StatusCode).Append(' ').Append(answer.ReasonPhrase).Append("\r\n");
            foreach (var header in answer.Headers)
            {
                text.Append(header.Key).Append(": ").Append(string.Join(", ", header.Value)).Append("\r\n");
            }
            if (answer.Content != null)
            {
                foreach (var header in answer.Content.Headers)
                {
                    text.Append(header.Key).Append(": ").Append(string.Join(", ", header.Value)).Append("\r\n");
                }
            }
            text.Append("\r\n").Append(body);
            return text.ToString();
        }

        private static bool ValidateServerCertificate(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
        {
#pragma warning disable SYSLIB0014 // the game sets its check on ServicePointManager, as the platform's web requests read it
            RemoteCertificateValidationCallback callback = ServicePointManager.ServerCertificateValidationCallback;
#pragma warning restore SYSLIB0014
            return callback != null ? callback(request, certificate, chain, errors) : errors == SslPolicyErrors.None;
        }
    }
}
