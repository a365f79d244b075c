// Stand-in of the CI.HttpClient plug-in: what a request came back with, handed to the caller's callback.
using System;
using System.Net;

namespace CI.HttpClient
{
    public class HttpResponseMessage<T>
    {
        /// <summary>The body; for a request that got no response, the default of T.</summary>
        public T Data { get; }

        /// <summary>The status the server answered with; 0 when no response came.</summary>
        public HttpStatusCode StatusCode { get; }

        public bool IsSuccessStatusCode => (int)StatusCode >= 200 && (int)StatusCode <= 299;

        /// <summary>Why the request failed: the transport error, or the unsuccessful status; null on success.</summary>
        public Exception Exception { get; }

        internal HttpResponseMessage(T data, HttpStatusCode statusCode, Exception exception)
        {
            Data = data;
            StatusCode = statusCode;
            Exception = exception;
        }
    }
}
