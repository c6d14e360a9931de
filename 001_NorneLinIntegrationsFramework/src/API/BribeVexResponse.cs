using NorneLin.Integrations.Framework.API.Serializers;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.Http.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// The base response type. Success needs no exception and either no HTTP code or a 200.
    /// </summary>
    public class BribeVexResponse : IBribeVexResponse
    {
        /// <summary>
        /// Gets if the response was successful or not.
        /// </summary>
        public virtual bool Success
        {
            get
            {
                // A response with no HTTP code counts as successful.
                return this.Exception == null && (!this.HttpCode.HasValue || (this.HttpCode.HasValue && this.HttpCode.Value == HttpStatusCode.OK));
            }
        }

        /// <summary>
        /// Gets or sets the http code of the response.
        /// </summary>
        public HttpStatusCode? HttpCode { get; set; }

        /// <summary>
        /// Gets or sets the exception that occurred.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Gets or sets the string content of the response.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the serializer to use on responses.
        /// </summary>
        public IBribeVexSerializer Serializer { get; set; }

        /// <summary>
        /// Gets or sets the list of updated resources from a response.
        /// </summary>
        public List<UpdatedResource> UpdatedResources { get; set; }

        public BribeVexResponse()
            : base()
        {
            this.UpdatedResources = new List<UpdatedResource>();
        }

        /// <summary>
        /// When the server reports updated resources, their first Id is copied back onto obj.
        /// </summary>
        public BribeVexResponse(Task<HttpClientResponse> task, IBribeVexSerializer serializer, Resource obj = null) : base()
        {
            this.UpdatedResources = new List<UpdatedResource>();

            if (task.Exception != null)
            {
                this.Exception = task.Exception;
            }
            else if (task.Result != null)
            {
                this.HttpCode = task.Result.HttpCode;

                if (task.Result.Content != null)
                {
                    this.Content = UTF8Encoding.UTF8.GetString(task.Result.Content, 0, task.Result.Content.Length);
                }

                // 400 responses are parsed as well, so server error details can be read into this
                // response. Success is still false for them.
                if (task.Result.HttpCode == System.Net.HttpStatusCode.OK || task.Result.HttpCode == System.Net.HttpStatusCode.BadRequest)
                {
                    if (task.Result.Content != null)
                    {
                        // ParseResponse fills in this instance, including UpdatedResources, from
                        // Content, so Content must be set before it is called.
                        serializer.ParseResponse(this, false);

                        if (obj != null && UpdatedResources.Count > 0)
                        {
                            obj.Id = UpdatedResources[0].Id;
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            // The exception message and stack trace come first, when present, followed by the code
            // and content.
            return String.Format("{0}Code: {1}, Content: {2}",
                (Exception == null) ? string.Empty : String.Format("{0}:{1}; ", Exception.Message, Exception.StackTrace),
                HttpCode, Content);
        }
    }
}
