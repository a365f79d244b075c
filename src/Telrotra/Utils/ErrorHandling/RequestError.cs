/*
 * Error subtype that carries the URL and header dictionaries of a failed web request alongside the
 * error type and message.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Telrotra.Utils.ErrorHandling
{
    /// <summary>
    /// Container for UnityWebRequest error specifics.
    /// </summary>
    public class RequestError : Error
    {
        public readonly string RequestURL;
        public readonly Dictionary<string, string> RequestHeaders;
        public readonly Dictionary<string, string> ResponseHeaders;

        /// <summary>
        /// The headers default to null rather than empty dictionaries, and the URL defaults to an
        /// empty string, so absent details show up as null or "".
        /// </summary>
        public RequestError(
            string errorType,
            string message = "",
            string requestURL = "",
            Dictionary<string, string> requestHeaders = null,
            Dictionary<string, string> responseHeaders = null) :
            base(errorType, message)
        {
            RequestURL = requestURL;
            RequestHeaders = requestHeaders;
            ResponseHeaders = responseHeaders;
        }

        /// <summary>
        /// Reads only ErrorType and Message from the given Error and wraps them with the request
        /// details.
        /// </summary>
        public RequestError(
            Error error,
            string requestURL = "",
            Dictionary<string, string> requestHeaders = null,
            Dictionary<string, string> responseHeaders = null) :
            base(error.ErrorType, error.Message)
        {
            RequestURL = requestURL;
            RequestHeaders = requestHeaders;
            ResponseHeaders = responseHeaders;
        }
    }
}
