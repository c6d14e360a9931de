/*
 * Holds a downloaded file as an in-memory stream built from the 200 OK body. It also keeps the
 * request Uri so that the file name can be read from its path.
 */
using NorneLin.Integrations.Framework.Http.Client;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API
{
    public class BribeVexStreamResponse : BribeVexResponse
    {
        /// <summary>
        /// Gets the file name of the download.
        /// </summary>
        public string FileName
        {
            get
            {
                // Takes the last segment of the URI path, so "/files/report.pdf" gives
                // "report.pdf". The query string is not part of LocalPath.
                return Path.GetFileName(Uri.LocalPath);
            }
        }

        /// <summary>
        /// Gets the stream from the http response.
        /// </summary>
        public Stream Stream { get; protected set; }

        public override bool Success
        {
            get
            {
                // Stricter than the base check: a stream must also exist, so success requires a
                // 200 response.
                return this.Stream != null && base.Success;
            }
        }

        /// <summary>
        /// Gets the uri that fetched the file.
        /// </summary>
        public Uri Uri { get; internal set; }

        public BribeVexStreamResponse()
            : base()
        {
        }

        public BribeVexStreamResponse(Task<HttpClientResponse> task, Uri uri)
            : base()
        {
            // Set before the task is inspected, so FileName still works for failed downloads.
            this.Uri = uri;
            if (task.Exception != null)
            {
                this.Exception = task.Exception;
            }
            else if (task.Result != null)
            {
                this.HttpCode = task.Result.HttpCode;

                // Non-OK responses leave Stream null, which makes Success false.
                if (task.Result.HttpCode == HttpStatusCode.OK)
                {
                    this.Stream = new MemoryStream(task.Result.Content);
                }
            }
        }
    }
}
