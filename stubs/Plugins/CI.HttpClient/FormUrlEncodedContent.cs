// Stand-in of the CI.HttpClient plug-in: a request body of name/value pairs, sent as application/x-www-form-urlencoded.
using System.Collections.Generic;

namespace CI.HttpClient
{
    public class FormUrlEncodedContent
    {
        private readonly List<KeyValuePair<string, string>> pairs;

        public FormUrlEncodedContent(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            pairs = new List<KeyValuePair<string, string>>(nameValueCollection);
        }

        internal System.Net.Http.HttpContent ToHttpContent()
        {
            return new System.Net.Http.FormUrlEncodedContent(pairs);
        }
    }
}
