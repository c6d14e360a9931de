/*
 * Plain holder for one HTTP call's outcome: the raw body bytes, the status code, the response
 * message and any exception caught instead.
 */
using System;
using System.Net;
using System.Net.Http;

namespace NorneLin.Integrations.Framework.Http.Client
{
    public class HttpClientResponse
    {
        public byte[] Content { get; set; }
        public HttpStatusCode HttpCode { get; set; }
        public Exception Exception { get; set; }
        public HttpResponseMessage Response { get; set; }
    }
}
