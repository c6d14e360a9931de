/*
 * Wraps one HTTP client that holds Basic credentials, and builds every REST URL from BaseUrl, an
 * API-version segment and a resource type's static Path. The constructor reads system-info through
 * the internal API at once and caches the server version. That version is copied into the
 * serializer and, through ResourceFactory, chooses the API version for typed URLs. Reads and
 * writes return tasks that wrap the raw HTTP result in response objects parsed by the current
 * serializer. Event queues are created with a form-encoded POST, and each queue's long-polling
 * seconds are remembered so GetEvents can stretch its request timeout to match.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.API.Events;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.API.Serializers;
using NorneLin.Integrations.Framework.Http.Client;
using NorneLin.Integrations.Framework.Utils;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Connection to a BribeVex server at BaseUrl, with HTTP Basic credentials on every request.
    /// The server version is read once from system-info and cached.
    /// </summary>
    public class ApiConnection : IApiConnection, IDisposable
    {
        private readonly HttpTaskClient httpClient = new HttpTaskClient();
        /// <summary>
        /// Filled by CreateEventQueue and read by GetEvents; the concurrent dictionary lets those
        /// calls run on different threads without a lock.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> longPollingSeconds = new ConcurrentDictionary<string, int>();
        private IBribeVexSerializer serializer;
        /// <summary>
        /// Null until the first successful system-info read. It is never cleared after that, so
        /// later calls skip the request.
        /// </summary>
        private Version version;

        public event EventHandler<ApiPagingEventArgs> PageRetrieved;

        /// <summary>
        /// Throws ApiException when the server cannot be reached or answers neither 200 nor
        /// 401/403; unauthenticated is set on 401 or 403.
        /// </summary>
        public ApiConnection(string url, string user, string password, out bool unauthenticated)
        {
            // Trailing slashes are removed so RestUrl writes exactly one slash before "api": a
            // base of "srv/" becomes "srv" and gives "srv/api/2.0/rest/".
            BaseUrl = url?.TrimEnd('/');
            // The serializer must be set before the version read, because that read uses its
            // Extension and GetResource.
            Serializer = new JsonSerializer();
            httpClient.SetOptions(user, password, 0, 100000);
            // Any answer other than 200, 401 or 403 throws, so a constructed connection has either
            // a cached version or unauthenticated set to true.
            GetBribeVexVersion(out unauthenticated);
        }

        /// <summary>
        /// True when system-info answers 200 or 401 without credentials.
        /// </summary>
        public static async Task<bool> IsSiteUp(string url)
        {
            using (var client = new HttpTaskClient())
            {
                // The request carries no credentials and has a 10-second limit. A 401 still counts
                // as up, since the server did answer.
                client.SetOptions(null, null, 0, 10000);
                var response = await client.Get($"{url?.TrimEnd('/')}/api/internal/rest/{SystemInfo.Path}.json").ConfigureAwait(false);
                return response.HttpCode == HttpStatusCode.OK || response.HttpCode == HttpStatusCode.Unauthorized;
            }
        }

        public string BaseUrl { get; set; }

        public IHttpClient HttpClient => httpClient;

        public IApiCharacterHandler CharacterHandler { get; } = new ApiCharacterHandler();

        public IBribeVexSerializer Serializer
        {
            get { return serializer; }
            // A serializer assigned after the version is cached gets that version immediately; one
            // assigned earlier gets it when GetBribeVexVersion first succeeds.
            set
            {
                serializer = value;
                if (value != null && version != null)
                    value.BribeVexVersion = version;
            }
        }

        public Version GetBribeVexVersion()
        {
            return GetBribeVexVersion(out _);
        }

        /// <summary>
        /// Reads system-info at its fixed internal URL, so RestUrl(typeof(SystemInfo)) does not
        /// recurse into this method. Returns null on 401/403.
        /// </summary>
        public Version GetBribeVexVersion(out bool authenticationError)
        {
            authenticationError = false;
            if (version != null)
                return version;
            // Blocks on Result, so this synchronous call waits for the whole request.
            var response = httpClient.Get($"{RestUrl("internal")}{SystemInfo.Path}.{Serializer.Extension}").Result;
            // Both 401 and 403 count as credential errors. The version stays null, so the next
            // call sends the request again.
            authenticationError = response.HttpCode == HttpStatusCode.Unauthorized || response.HttpCode == HttpStatusCode.Forbidden;
            if (authenticationError)
                return null;
            if (response.HttpCode != HttpStatusCode.OK)
                throw new ApiException($"Unable to communicate with BribeVex server at {BaseUrl}. Http Code: {response.HttpCode}", response.Exception);
            // The body must parse as a SystemInfo; any other resource type makes the cast throw.
            var info = (SystemInfo)Serializer.GetResource(Encoding.UTF8.GetString(response.Content));
            version = info.ToVersion();
            // The serializer uses the version for dates and for the uris it builds when writing
            // resources.
            Serializer.BribeVexVersion = version;
            return version;
        }

        public bool TestConnection()
        {
            // Unlike GetBribeVexVersion, this never caches anything and treats 401 or 403 as a
            // plain false.
            return httpClient.Get($"{RestUrl("internal")}{SystemInfo.Path}.{Serializer.Extension}").Result.HttpCode == HttpStatusCode.OK;
        }

        public string GetCommandSample()
        {
            throw new NotSupportedException("The install-engine command is not available from this connection.");
        }

        public void ApiPageRetrieved(ApiPagingEventArgs e)
        {
            PageRetrieved?.Invoke(this, e);
        }

        public string RestUrl(string apiVersion)
        {
            return $"{BaseUrl}/api/{apiVersion}/rest/";
        }

        public string RestUrl(Type type = null)
        {
            // Untyped URLs use API version 2.0. Typed ones ask ResourceFactory for the type's
            // version given the server version, which can trigger the one-time system-info
            // request.
            return RestUrl(type == null ? "2.0" : ResourceFactory.Instance.GetApiVersion(type, GetBribeVexVersion()));
        }

        public string CreateByIdTypeUrl(Type type, string id)
        {
            // Builds {rest}{Path}/{id}. For example, a type with Path "department", API version
            // 2.0 and id "5" gives "{BaseUrl}/api/2.0/rest/department/5".
            return $"{RestUrl(type)}{ResourceFactory.Instance.GetStaticPropertyValue<string>(type, "Path")}/{id}";
        }

        public string CreateByIdUrl<T>(string id)
        {
            return CreateByIdTypeUrl(typeof(T), id);
        }

        public string CreateByKeyUrl<T>(string keyName, string keyValue = null)
        {
            // Only the key value is escaped, and null becomes empty: keyName "name" with keyValue
            // "a b" gives "by-key/name/a%20b".
            return CreateByIdTypeUrl(typeof(T), $"by-key/{keyName}/{System.Uri.EscapeDataString(keyValue ?? string.Empty)}");
        }

        public string CreateByIdFullUrl<T>(string id, ApiCollectionConvention<T> conv = null) where T : ResourceBasic
        {
            return WithQuery($"{CreateByIdUrl<T>(id)}.{Serializer.Extension}", conv?.GetApiStringSingle());
        }

        /// <summary>
        /// Appends the query with '?' or '&amp;', unless the URL already holds it.
        /// </summary>
        private static string WithQuery(string url, string query)
        {
            // WithQuery("x.json", "limit=5") gives "x.json?limit=5", and on "x.json?a=1" it gives
            // "x.json?a=1&limit=5".
            return string.IsNullOrEmpty(query) || url.Contains(query) ? url : url + (url.Contains("?") ? "&" : "?") + query;
        }

        public Task<BribeVexDataResponse<T>> GetResource<T>(string url, ApiCollectionConvention<T> convention) where T : Resource
        {
            // ContinueWith wraps the finished HTTP task, whatever its outcome, in a response
            // object that parses with the current serializer.
            return HttpClient.Get(WithQuery(url, convention?.GetApiStringSingle())).ContinueWith(t => new BribeVexDataResponse<T>(t, Serializer));
        }

        /// <summary>
        /// One request, no paging (Resource.LoadAll pages).
        /// </summary>
        public Task<BribeVexDataListResponse<T>> GetResourceList<T>(string url, ApiCollectionConvention<T> convention) where T : Resource
        {
            // Uses the collection form of the convention string, where GetResource uses the single
            // form.
            return HttpClient.Get(WithQuery(url, convention?.GetApiString())).ContinueWith(t => new BribeVexDataListResponse<T>(t, Serializer));
        }

        public Task<BribeVexResponse> Post(string url, string content, int retryCount = 0)
        {
            // The body is sent form-encoded, so content must already be key=value pairs joined by
            // '&'.
            return HttpClient.Post(url, content, retryCount, "application/x-www-form-urlencoded").ContinueWith(t => new BribeVexResponse(t, Serializer));
        }

        public Task<BribeVexResponse> MultiPartPost(string url, Dictionary<string, object> parameters)
        {
            return HttpClient.MultipartPost(url, parameters).ContinueWith(t => new BribeVexResponse(t, Serializer));
        }

        /// <summary>
        /// Throws RetryableException when the server is unreachable or fails (5xx), ApiException
        /// when it rejects the queue.
        /// </summary>
        public EventQueue CreateEventQueue(string code, string filter, string expand, string select, int longPollingSeconds, int timeoutSeconds, int retryCount, bool useEncodedIds = true)
        {
            // Null is sent as an empty value instead of reaching EscapeDataString.
            string E(string value) => System.Uri.EscapeDataString(value ?? string.Empty);
            // An empty filter is sent as "*". The id-encoding=long parameter is added only when
            // encoded ids are turned off.
            var body = $"code={E(code)}&filter={E(string.IsNullOrEmpty(filter) ? "*" : filter)}&expand={E(expand)}&select={E(select)}&long-polling-seconds={longPollingSeconds}&timeout-seconds={timeoutSeconds}{(useEncodedIds ? "" : "&id-encoding=long")}";
            var response = Post($"{RestUrl()}events/queue.{Serializer.Extension}", body).Result;
            // A success without updated resources also fails, because the queue id comes from the
            // first updated resource.
            if (!response.Success || response.UpdatedResources.Count == 0)
            {
                // A missing code, code 0 or any 5xx is treated as transient: a 503 throws
                // RetryableException, while a 400 throws ApiException.
                if (response.HttpCode == null || response.HttpCode == 0 || (int)response.HttpCode >= 500)
                    throw new RetryableException($"Unable to create event queue. Http Code: {response.HttpCode}");
                throw new ApiException($"Unable to create event queue: {response}");
            }
            string id = response.UpdatedResources[0].Id;
            this.longPollingSeconds[id] = longPollingSeconds;
            return new EventQueue(id, code, filter, expand, select, longPollingSeconds, timeoutSeconds, this, useEncodedIds);
        }

        /// <summary>
        /// Long-poll; the request may take the queue's long-polling time plus a margin.
        /// </summary>
        public async Task<GetEventsReponse> GetEvents(string queueId, bool useEncodedIds = true)
        {
            // Queues this connection did not create are assumed to long-poll for 120 seconds.
            int seconds = longPollingSeconds.TryGetValue(queueId, out int s) ? s : 120;
            var url = $"{RestUrl()}events/queue/{queueId}.{Serializer.Extension}{(useEncodedIds ? "" : "?id-encoding=long")}";
            // The timeout is the long-poll time plus 30 seconds, in milliseconds: 2 seconds gives
            // 32000, and an unknown queue gives 150000.
            var response = await httpClient.Get(url, (seconds + 30) * 1000).ConfigureAwait(false);
            var result = new GetEventsReponse { Serializer = Serializer, Exception = response.Exception };
            // On a transport exception the result carries only that exception, with no code or
            // content.
            if (response.Exception == null)
            {
                result.HttpCode = response.HttpCode;
                result.Content = Encoding.UTF8.GetString(response.Content);
                try
                {
                    // Events are parsed only on a 200. Other codes leave Events null with the body
                    // in Content, and a parse failure is stored as Exception instead of being
                    // thrown.
                    if (response.HttpCode == HttpStatusCode.OK)
                        result.Events = Serializer.GetEvents(result.Content);
                }
                catch (Exception e)
                {
                    result.Exception = e;
                }
            }
            return result;
        }

        public void Dispose()
        {
            httpClient.Dispose();
        }
    }
}
