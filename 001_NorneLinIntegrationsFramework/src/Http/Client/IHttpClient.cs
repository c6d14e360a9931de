using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.Http.Client
{
    /// <summary>
    /// Interface that is used to work/call/do http things.
    /// </summary>
    public interface IHttpClient : IDisposable
    {
        /// <summary>
        /// Sets authentication, message timeout and maximum session length properties.
        /// </summary>
        /// <param name="user">The username.</param>
        /// <param name="pass">The password.</param>
        /// <param name="maxSessionLength">The maximum session length time.</param>
        /// <param name="timeout">The timeout period in milliseconds.</param>
        void SetOptions(string user = null, string pass = null, int maxSessionLength = 0, int timeout = 0);

        /// <summary>
        /// Update request header by a given key with a given value.
        /// </summary>
        /// <param name="name">The name of the header.</param>
        /// <param name="value">The value of the header.</param>
        void UpdateRequestHeader(string name, string value);

        /// <summary>
        /// Set proxy credentials and setup client to use bypass proxy if possible.
        /// </summary>
        /// <param name="credentials">Credentials to use in for authentication to the server. (HTTP_PROXY/user:pass/Domain=domain/NetworkCredential).</param>
        /// <param name="uri">Proxy server uri. </param>
        void SetProxy(ICredentials credentials = null, Uri uri = null);

        /// <summary>
        /// Gets data from url.
        /// </summary>
        /// <param name="url">The url of data requested.</param>
        Task<HttpClientResponse> Get(string url);

        /// <summary>
        /// Post to url.
        /// </summary>
        /// <param name="url">The url of data requested.</param>
        /// <param name="content">The content to be sent.</param>
        /// <param name="retryCount">How many times to retry the post.</param>
        Task<HttpClientResponse> Post(string url, byte[] content, int retryCount = 0);

        /// <summary>
        /// Post to url.
        /// </summary>
        /// <param name="url">The url of data requested.</param>
        /// <param name="content">The content to be sent.</param>
        /// <param name="retryCount">How many times to retry the post.</param>
        /// <param name="contentType">Content-type of the request.</param>
        Task<HttpClientResponse> Post(string url, string content, int retryCount = 0, string contentType = "application/x-www-form-urlencoded");

        /// <summary>
        /// Post to url.
        /// </summary>
        /// <param name="url">The url of data requested.</param>
        /// <param name="parameters">The parameters to be sent.</param>
        Task<HttpClientResponse> MultipartPost(string url, Dictionary<string, object> parameters);

        /// <summary>
        /// Delete to url.
        /// </summary>
        /// <param name="url">The url of data being deleted.</param>
        Task<HttpClientResponse> Delete(string url);

        /// <summary>
        /// Put object to url.
        /// </summary>
        /// <param name="url">The url of data being deleted.</param>
        /// <param name="content">The object being put.</param>
        /// <param name="contentType">Content-type of the request.</param>
        Task<HttpClientResponse> Put(string url, string content, string contentType = "application/x-www-form-urlencoded");

        /// <summary>
        /// Put object to url.
        /// </summary>
        /// <param name="url">The url of data being deleted.</param>
        /// <param name="content">The object being put.</param>
        Task<HttpClientResponse> Put(string url, byte[] content);
    }
}
