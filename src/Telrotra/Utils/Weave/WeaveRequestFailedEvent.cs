/*
 * Event describing a failed request by name, URL, error text and response headers; the fields are
 * readonly, but the header dictionary is stored as given.
 */
using System.Collections.Generic;
using Telrotra.Utils.Events;

namespace Telrotra.Utils.Weave
{
	public class WeaveRequestFailedEvent : IEvent
	{
		public readonly string Request;
		public readonly string URL;
		public readonly string Error;
		public readonly Dictionary<string, string> ResponseHeaders;


		public WeaveRequestFailedEvent(string request, string url, string error, Dictionary<string, string> responseHeaders)
		{
			Request = request;
			URL = url;
			Error = error;
			ResponseHeaders = responseHeaders;
		}
	}
}
