/*
 * An immutable event payload that pairs a request string with its RequestError; both fields are
 * set once in the constructor.
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Weave {

    public class WeaveRequestErrorEvent
    {
        public readonly string Request;
        public readonly RequestError Error;

        public WeaveRequestErrorEvent(string request, RequestError error)
        {
            Request = request;
            Error = error;
        }
    }
}
