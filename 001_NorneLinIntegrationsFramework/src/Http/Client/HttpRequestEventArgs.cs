/*
 * Mutable event data describing an outgoing HTTP request as plain strings: URL, request type, body
 * text and cookies.
 */
using System;

namespace NorneLin.Integrations.Framework.Http.Client
{
    public class HttpRequestEventArgs : EventArgs
    {
        public string RequestUrl { get; set; }
        public string RequestType { get; set; }
        public string Cookies { get; set; }
        public string RequestContent { get; set; }

        /// <summary>
        /// Content comes before cookies; both default to null, and the content argument fills
        /// RequestContent.
        /// </summary>
        public HttpRequestEventArgs(string requestUrl, string requestType, string content = null,
            string cookies = null)
        {
            RequestUrl = requestUrl;
            RequestType = requestType;
            RequestContent = content;
            Cookies = cookies;
        }
    }
}
