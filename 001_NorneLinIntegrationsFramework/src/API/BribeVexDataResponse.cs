/*
 * Turns a completed HTTP task into a typed single-resource response. A faulted task's exception is
 * kept and any status code is recorded. Only a 200 OK body is decoded as UTF-8 and deserialized
 * into Data.
 */
using System;
using System.Text;
using NorneLin.Integrations.Framework.API.Serializers;
using NorneLin.Integrations.Framework.API.Resources;
using System.Net;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API
{
    public class BribeVexDataResponse<T> : BribeVexResponse where T:ResourceBasic
    {
        public override bool Success
        {
            get
            {
                // A non-null Data counts as success even when the base checks on Exception and
                // HttpCode would fail.
                return Data != null || base.Success;
            }
        }

        public T Data { get; set; }

        public BribeVexDataResponse() : base()
        {
        }

        public BribeVexDataResponse(Task<HttpClientResponse> task, IBribeVexSerializer serializer) : base()
        {
            // The task is not null-checked, and reading Result blocks until the task finishes.
            if (task.Exception != null)
            {
                Exception = task.Exception;
            }
            else if (task.Result != null)
            {
                HttpCode = task.Result.HttpCode;
                // For any other status code only HttpCode is set, and Content and Data stay null.
                if (task.Result.HttpCode == HttpStatusCode.OK)
                {
                    // A serializer or cast failure is stored in Exception, so the awaiting caller
                    // still gets this response.
                    try
                    {
                        Content = UTF8Encoding.UTF8.GetString(task.Result.Content, 0, task.Result.Content.Length);
                        Data = (T)serializer.GetResource(Content);
                    }
                    catch (Exception e)
                    {
                        Exception = e;
                    }
                }
            }
        }
    }
}
