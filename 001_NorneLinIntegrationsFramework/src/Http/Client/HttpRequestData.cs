/*
 * Pairs one HTTP request (URL, method, optional body) with a TaskCompletionSource; completing Tcs
 * with an HttpClientResponse is what finishes the task a caller awaits.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.Http.Client
{
    public class HttpRequestData
    {
        public TaskCompletionSource<HttpClientResponse> Tcs { get; private set; }
        public HttpMethod Method { get; private set; }
        public string Url { get; private set; }
        public HttpContent Content { get; private set; }
        /// <summary>
        /// Content defaults to null, so a request without a body can omit it.
        /// </summary>
        public HttpRequestData(string url, HttpMethod method, TaskCompletionSource<HttpClientResponse> tcs,
            HttpContent content = null)
        {
            Url = url;
            Method = method;
            Tcs = tcs;
            Content = content;
        }
    }
}
