/*
 * Wraps one System.Net.Http client behind IHttpClient. Every verb method hands Send a method, a
 * URL and a factory for the request body, and Send applies session expiry, the Basic authorization
 * header and the extra headers before each attempt. Cookies, credentials, headers and the default
 * timeout are instance state shared by all calls, set through SetOptions, UpdateRequestHeader and
 * SetProxy. SetProxy rebuilds the client together with a new cookie jar, so a session cookie
 * received earlier is lost.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.API;

namespace NorneLin.Integrations.Framework.Http.Client
{
    /// <summary>
    /// IHttpClient on System.Net.Http with HTTP Basic credentials on every request and the server's
    /// session cookie kept. Its tasks never fault: a transport error or timeout completes the task
    /// with a response whose Exception is set and whose HttpCode is 0.
    /// </summary>
    public class HttpTaskClient : IHttpClient
    {
        /// <summary>
        /// Extra headers sent on every request. Setting a name again replaces its value, and the
        /// concurrent map lets other threads update it while requests run.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> headers = new ConcurrentDictionary<string, string>();
        private CookieContainer cookies;
        private System.Net.Http.HttpClient client;
        private AuthenticationHeaderValue authorization;
        private int timeoutMs = 100000;
        /// <summary>
        /// 0 means the session cookie never expires. The limit is counted from sessionStart.
        /// </summary>
        private int maxSessionMinutes;
        private DateTime sessionStart = DateTime.UtcNow;

        public HttpTaskClient()
        {
            Build(null);
        }

        private void Build(IWebProxy proxy)
        {
            cookies = new CookieContainer();
            var handler = new HttpClientHandler { CookieContainer = cookies, UseCookies = true, Proxy = proxy, UseProxy = proxy != null };
            client?.Dispose();
            // The client itself never times out; instead, Send gives each attempt its own
            // cancellation token.
            client = new System.Net.Http.HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
        }

        /// <param name="maxSessionLength">Minutes after which the session cookie is dropped; 0 keeps it.</param>
        public void SetOptions(string user = null, string pass = null, int maxSessionLength = 0, int timeout = 0)
        {
            // Builds "user:pass" as UTF-8 Base64. A null user removes the header, and a null pass
            // encodes as "user:".
            authorization = user == null ? null : new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{pass}")));
            maxSessionMinutes = maxSessionLength;
            // A timeout of zero or less leaves the current value, which starts at 100 seconds.
            if (timeout > 0)
                timeoutMs = timeout;
        }

        public void UpdateRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void SetProxy(ICredentials credentials = null, Uri uri = null)
        {
            // Without a URI the shared default proxy object is used, and the credentials are set
            // on that object.
            IWebProxy proxy = uri == null ? System.Net.Http.HttpClient.DefaultProxy : new WebProxy(uri, true);
            proxy.Credentials = credentials;
            Build(proxy);
        }

        public Task<HttpClientResponse> Get(string url)
        {
            return Send(System.Net.Http.HttpMethod.Get, url, null);
        }

        internal Task<HttpClientResponse> Get(string url, int timeout)
        {
            return Send(System.Net.Http.HttpMethod.Get, url, null, 0, timeout);
        }

        public Task<HttpClientResponse> Post(string url, byte[] content, int retryCount = 0)
        {
            // The body is passed as a factory so that each retry builds fresh content, because the
            // request message disposes its content after an attempt.
            return Send(System.Net.Http.HttpMethod.Post, url, () => Bytes(content, "application/octet-stream"), retryCount);
        }

        public Task<HttpClientResponse> Post(string url, string content, int retryCount = 0, string contentType = "application/x-www-form-urlencoded")
        {
            return Send(System.Net.Http.HttpMethod.Post, url, () => Text(content, contentType), retryCount);
        }

        /// <summary>
        /// Strings become plain parts, string lists one plain part per item, byte arrays and BinaryFiles
        /// file parts; null values are skipped.
        /// </summary>
        public Task<HttpClientResponse> MultipartPost(string url, Dictionary<string, object> parameters)
        {
            // The parts are built inside Send's try block, so a null parameters dictionary ends as
            // a response carrying the exception.
            return Send(System.Net.Http.HttpMethod.Post, url, () =>
            {
                var content = new MultipartFormDataContent();
                foreach (var pair in parameters)
                {
                    // A raw byte array also uses the key as its file name. Strings reach the last
                    // branch, because a string is not a sequence of strings.
                    if (pair.Value is byte[] bytes)
                        content.Add(Bytes(bytes, "application/octet-stream"), pair.Key, pair.Key);
                    else if (pair.Value is BinaryFile file)
                        content.Add(Bytes(file.Data, MimeType(file.ContentType)), pair.Key, file.FileName ?? pair.Key);
                    else if (pair.Value is IEnumerable<string> values)
                        foreach (var value in values)
                            content.Add(new StringContent(value), pair.Key);
                    else if (pair.Value != null)
                        content.Add(new StringContent(Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture)), pair.Key);
                }
                return content;
            });
        }

        public Task<HttpClientResponse> Delete(string url)
        {
            return Send(System.Net.Http.HttpMethod.Delete, url, null);
        }

        public Task<HttpClientResponse> Put(string url, string content, string contentType = "application/x-www-form-urlencoded")
        {
            return Send(System.Net.Http.HttpMethod.Put, url, () => Text(content, contentType));
        }

        public Task<HttpClientResponse> Put(string url, byte[] content)
        {
            return Send(System.Net.Http.HttpMethod.Put, url, () => Bytes(content, "application/octet-stream"));
        }

        private static HttpContent Text(string content, string contentType)
        {
            var text = new StringContent(content ?? string.Empty, Encoding.UTF8);
            // A null content type becomes text/plain, and the charset is always set to utf-8.
            text.Headers.ContentType = new MediaTypeHeaderValue(contentType ?? "text/plain") { CharSet = "utf-8" };
            return text;
        }

        private static HttpContent Bytes(byte[] content, string contentType)
        {
            var bytes = new ByteArrayContent(content ?? new byte[0]);
            bytes.Headers.ContentType = new MediaTypeHeaderValue(contentType);
            return bytes;
        }

        private static string MimeType(ContentType type)
        {
            switch (type)
            {
                case ContentType.Text: return "text/plain";
                case ContentType.Html: return "text/html";
                case ContentType.Jpeg: return "image/jpeg";
                case ContentType.PJpeg: return "image/pjpeg";
                case ContentType.Png: return "image/png";
                default: return "application/octet-stream";
            }
        }

        /// <summary>
        /// Sends once plus up to retryCount more times while the transport fails.
        /// </summary>
        private async Task<HttpClientResponse> Send(System.Net.Http.HttpMethod method, string url, Func<HttpContent> content, int retryCount = 0, int timeout = 0)
        {
            // The loop ends only through a return. Failed attempts before the last one are
            // dropped, and the next attempt starts at once with no delay.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    // Expiry is checked lazily before each attempt. With a 30-minute limit, the
                    // first request after minute 30 expires every cookie and restarts the clock.
                    if (maxSessionMinutes > 0 && DateTime.UtcNow - sessionStart > TimeSpan.FromMinutes(maxSessionMinutes))
                    {
                        foreach (Cookie cookie in cookies.GetAllCookies())
                            cookie.Expired = true;
                        sessionStart = DateTime.UtcNow;
                    }
                    // The body factory runs again for each attempt. The token uses the per-call
                    // timeout when it is above 0, else the default; when it fires, the
                    // cancellation exception is handled like any transport failure.
                    using (var request = new HttpRequestMessage(method, url) { Content = content?.Invoke() })
                    using (var cts = new CancellationTokenSource(timeout > 0 ? timeout : timeoutMs))
                    {
                        request.Headers.Authorization = authorization;
                        foreach (var header in headers)
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        var response = await client.SendAsync(request, cts.Token).ConfigureAwait(false);
                        var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        // Any status code, 4xx and 5xx included, returns here without a retry;
                        // only exceptions lead to another attempt.
                        return new HttpClientResponse { HttpCode = response.StatusCode, Content = body, Response = response };
                    }
                }
                catch (Exception e) when (attempt >= retryCount)
                {
                    // Reached on the attempt numbered retryCount. With a retryCount of 2 the
                    // attempts are 0, 1 and 2, and the third failure becomes the response's
                    // Exception.
                    return new HttpClientResponse { Exception = e };
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            // Disposing the client also disposes the handler it was built with.
            client.Dispose();
        }
    }
}
