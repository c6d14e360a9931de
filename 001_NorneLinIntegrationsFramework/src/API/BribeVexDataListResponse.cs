using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.API.Serializers;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Holds one page of typed resources and the paging information the server returned with it.
    /// </summary>
    public class BribeVexDataListResponse<T> : BribeVexResponse where T : Resource
    {
        public override bool Success
        {
            get
            {
                // Having parsed Data counts as success even if an exception was also recorded.
                return Data != null || base.Success;
            }
        }

        /// <summary>
        /// Gets or sets the list of data from the list response.
        /// </summary>
        public List<T> Data { get; set; }

        /// <summary>
        /// Gets the first result of the list response.
        /// </summary>
        public int FirstResult { get; private set; }

        /// <summary>
        /// Gets the limit of the list response.
        /// </summary>
        public int ResponseLimit { get; private set; }

        /// <summary>
        /// Gets the total count of the list response.
        /// </summary>
        public int TotalCount { get; private set; }

        public BribeVexDataListResponse() : base()
        {
        }

        public BribeVexDataListResponse(Task<HttpClientResponse> task, IBribeVexSerializer serializer) : base()
        {
            if (task == null)
            {
                this.Exception = new Exception("Task is null.");
            }
            else 
            { 
                // The task is assumed to be finished. A faulted task's exception is recorded, and
                // its Result is not read.
                if (task.Exception != null)
                {
                    this.Exception = task.Exception;
                }
                else if (task.Result != null)
                {
                    this.HttpCode = task.Result.HttpCode;
                    // Only a 200 response with a body is parsed, and Data stays null otherwise. A
                    // parse or cast failure is stored in Exception instead of being thrown.
                    if (task.Result.HttpCode == System.Net.HttpStatusCode.OK && task.Result.Content != null)
                    {
                        try
                        {
                            this.Content = UTF8Encoding.UTF8.GetString(task.Result.Content, 0, task.Result.Content.Length);
                            ListResponse response = serializer.GetResources(this.Content);
                            this.FirstResult = response.FirstResult;
                            this.TotalCount = response.TotalCount;
                            this.ResponseLimit = response.Limit;
                            // Every value must be a T, or the cast throws and is caught below.
                            this.Data = response.Values.Select(x => (T)x).ToList();
                        }
                        catch (Exception e)
                        {
                            this.Exception = e;
                        }
                    }
                }
            }
        }
    }
}
