/*
 * Event data describing a finished HTTP request: status, response text, the request's URL, type
 * and body, roundtrip time and any new cookie. Setters are protected, so only the constructor or a
 * subclass sets these values.
 */
using System;
using System.Net;

namespace NorneLin.Integrations.Framework.Http.Client
{
    public class HttpResponseEventArgs : EventArgs
    {
        public HttpStatusCode Status { get; protected set; }
        public string Content { get; protected set; }
        public string NewCookie { get; protected set; }
        public double RoundtripTime { get; protected set; }
        public string RequestUrl { get; protected set; }
        public string RequestType { get; protected set; }
        public string RequestContent { get; protected set; }

        /// <summary>
        /// Only status, content, URL and type are required; request content and new cookie default
        /// to null and roundtrip time to 0, so a zero RoundtripTime may simply mean none was
        /// passed.
        /// </summary>
        public HttpResponseEventArgs(HttpStatusCode status, string content, string requestUrl,
            string requestType, string requestContent = null, double roundtripTime = 0,
            string newCookie = null)
        {
            Status = status;
            Content = content;
            RequestUrl = requestUrl;
            RequestType = requestType;
            RequestContent = requestContent;
            RoundtripTime = roundtripTime;
            NewCookie = newCookie;
        }
    }
}
