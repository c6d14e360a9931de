using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.Utils;

namespace NorneLin.Integrations.Framework.API.Events
{
    /// <summary>
    /// Event queue object used in "event-driven" polling. Events are added
    /// to the queue that the object is listening to, based upon a filter
    /// that was created prior to connecting.
    /// </summary>
    [Serializable]
    [ElementType("event-queue")]
    public class EventQueue
    {
        /// <summary>
        /// This event is raised when event data is retrieved and parsed.
        /// </summary>
        public event EventHandler<QueueDataEventArgs> OnEventReceived;

        /// <summary>
        /// This event is raised when the queue is terminated due to an exception.
        /// </summary>
        public event EventHandler<QueueTerminatedEventArgs> OnQueueTerminated;

        /// <summary>
        /// This event is raised when the queue is restarted.
        /// </summary>
        public event EventHandler<QueueRestartedEventArgs> OnQueueRestarted;

        /// <summary>
        /// Initializes a new instance of the EventQueue class.
        /// </summary>
        /// <param name="id">Id value of the event queue.</param>
        /// <param name="code">Code value of the event queue.</param>
        /// <param name="filter">Filter value of the event queue.</param>
        /// <param name="expand">Expansion value used when converting resources within events to resource objects.</param>
        /// <param name="select">Selection value used when converting resources within events to resource objects.</param>
        /// <param name="longPollingSeconds">Seconds to hold HTTP request open while waiting on data to be send.</param>
        /// <param name="timeoutSeconds">Seconds before shutting down queue if event does not occur.</param>
        /// <param name="connection">WebApiConnection object connection used to request data.</param>
        internal EventQueue(string id, string code, string filter, string expand, string select, int longPollingSeconds, int timeoutSeconds, IApiConnection connection)
            : this(id, code, filter, expand, select, longPollingSeconds, timeoutSeconds, connection, true)
        {
        }

        /// <summary>
        /// Passed on every GetEvents call and to CreateEventQueue on restart, so a restarted queue
        /// keeps the same id encoding.
        /// </summary>
        private readonly bool useEncodedIds;
        /// <summary>
        /// The connection used for polling, filter and code changes, close and restart; the queue
        /// does not own or dispose it.
        /// </summary>
        private readonly IApiConnection connection;
        /// <summary>
        /// Initializes a new instance of the EventQueue class.
        /// </summary>
        /// <param name="id">Id value of the event queue.</param>
        /// <param name="code">Code value of the event queue.</param>
        /// <param name="filter">Filter value of the event queue.</param>
        /// <param name="expand">Expansion value used when converting resources within events to resource objects.</param>
        /// <param name="select">Selection value used when converting resources within events to resource objects.</param>
        /// <param name="longPollingSeconds">Seconds to hold HTTP request open while waiting on data to be send.</param>
        /// <param name="timeoutSeconds">Seconds before shutting down queue if event does not occur.</param>
        /// <param name="connection">WebApiConnection object connection used to request data.</param>
        /// <param name="useEncodedIds">Should this connection Encode Ids</param>
        internal EventQueue(string id, string code, string filter, string expand, string select, int longPollingSeconds, int timeoutSeconds, IApiConnection connection, bool useEncodedIds)
        {
            Id = id;
            Code = code;
            Filter = filter;
            // An empty filter is replaced with "*" so the server receives a match-all filter. A
            // null filter throws here instead of being replaced.
            if (Filter.Length == 0) Filter = "*";
            Expand = expand;
            Select = select;
            LongPollingSeconds = longPollingSeconds;
            TimeoutSeconds = timeoutSeconds;
            // Stored once; Restart reuses this same connection to create the replacement queue.
            this.connection = connection;
            this.useEncodedIds = useEncodedIds;
        }

        /// <summary>
        /// Held for the whole polling loop, so a second BeginListening call waits for the first
        /// loop to end rather than polling the same queue twice at once.
        /// </summary>
        private readonly object pollingLock = new object();

        /// <summary>
        /// Raises the OnEvent Received event.
        /// </summary>
        /// <param name="e">Custom event data.</param>
        protected void EventReceived(QueueDataEventArgs e)
        {
            // Handlers run synchronously on the polling thread, so a slow handler delays the next
            // poll.
            if (this.OnEventReceived != null)
            {
                // An exception thrown by a handler reaches the catch in Poll and terminates the
                // queue.
                OnEventReceived(this, e);
            }
        }

        /// <summary>
        /// Raises the OnQueueTerminated event.
        /// </summary>
        /// <param name="e">Custom event data.</param>
        protected void QueueTerminated(QueueTerminatedEventArgs e)
        {
            // Raised on the polling thread; a restarting handler's new loop waits on the polling
            // lock until this loop ends.
            if (this.OnQueueTerminated != null)
            {
                OnQueueTerminated(this, e);
            }
        }

        /// <summary>
        /// Raises the OnQueueRestarted event.
        /// </summary>
        /// <param name="e">Custom event data.</param>
        protected void QueueRestarted(QueueRestartedEventArgs e)
        {
            // Handlers run synchronously on the caller's thread.
            if (this.OnQueueRestarted != null)
            {
                // Restart raises the restarted event inline rather than through this method.
                OnQueueRestarted(this, e);
            }
        }
        /// <summary>
        /// Gets or sets the unique identifier for this event queue.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets or sets the event type code used for event-driven polling of events.
        /// </summary>
        public string Code { get; protected set; }

        /// <summary>
        /// Gets or sets the filter applied to the model.
        /// </summary>
        public string Filter { get; private set; }

        /// <summary>
        /// Gets or sets the expansion used when returning the model.
        /// </summary>
        public string Expand { get; private set; }

        /// <summary>
        /// Gets or sets the selection used when returning the model.
        /// </summary>
        public string Select { get; private set; }

        /// <summary>
        /// Gets or sets the seconds to allow before an HTTP requests times out.
        /// </summary>
        public int LongPollingSeconds { get; private set; }

        /// <summary>
        /// Gets or sets the seconds to allow before the queue closes due to inactivity.
        /// </summary>
        public int TimeoutSeconds { get; private set; }

        /// <summary>
        /// Gets or sets whether this queue is actively polling the remote resource.
        /// </summary>
        public bool IsListening { get; private set; }

        /// <summary>
        /// Triggers event-driven polling based on queue id.
        /// </summary>
        public void BeginListening()
        {
            // The loop runs on a thread-pool thread and BeginListening returns immediately;
            // failures are reported only through OnQueueTerminated.
            Task.Run(() =>
                     {
                         lock (pollingLock)
                         {
                             // Set inside the lock so EndListening only takes effect once the loop
                             // is actually running.
                             IsListening = true;
                             // A new backoff is built each pass, so the delay resets to 200 ms
                             // after any poll that completes without a retryable failure.
                             while (IsListening)
                             {
                                 // Retry with increasing delay but cap at long polling timeout
                                 var r = new RetryWithExponentialBackoff<int>(200, LongPollingSeconds * 1000, 2);
                                 // Only RetryableException is retried; Poll handles every other
                                 // exception itself. Example: with 30 long-polling seconds the
                                 // delays run 200, 400, 800 ms and so on, capped at 30000 ms.
                                 r.Run(Poll);
                             }
                         }
                     });
        }

        /// <summary>
        /// Performs one long-poll request. It delivers events, terminates the queue on 404 or any
        /// unexpected error, and throws RetryableException for any other status.
        /// </summary>
        private void Poll()
        {
            // Lets a stop requested between retries end the loop without sending another request.
            if (!IsListening) return;
            try
            {
                // Blocks the polling thread for up to the long-polling period while the server
                // waits for events.
                var response = connection.GetEvents(Id, useEncodedIds ).Result;

                // API will only ever respond with 200 Ok or 404 not found, however proxies might return other HTTP codes so check for 200 OK not 404 not found
                if (response.HttpCode == HttpStatusCode.OK && response.Events != null)
                {
                    // An empty OK response means the long poll timed out with no events, so no
                    // event is raised.
                    if (response.Events.Any())
                    {
                        EventReceived(new QueueDataEventArgs(response.Events));
                    }
                }
                else if (response.HttpCode == HttpStatusCode.NotFound)
                {
                    // A 404 means the queue no longer exists on the server, for example after it
                    // timed out; polling stops instead of retrying.
                    IsListening = false;
                    if (response.Exception != null)
                    {
                        // We have reason to believe that there may be a case where the exception is not set, if so send the raw response.
                        QueueTerminated(new QueueTerminatedEventArgs(response.Exception));
                    }
                    else
                    {

                        // Fallback so subscribers always receive an exception describing the
                        // failed response.
                        QueueTerminated(new QueueTerminatedEventArgs(new Exception($"Last response failed. HttpCode: {response.HttpCode}, Content: {response.Content}")));
                    }
                }
                else
                {
                    // Covers other status codes and an OK response without events. These go back
                    // to the backoff for another attempt instead of ending the queue.
                    throw new RetryableException("Failed to poll event queue.");
                }

            }
            catch (RetryableException)
            {
                // Rethrown so the outer catch does not treat a retryable failure as terminal.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure, including a faulted GetEvents task or a throwing event
                // handler, stops polling for good and is reported once.
                IsListening = false;
                QueueTerminated(new QueueTerminatedEventArgs(exception));
            }
        }

        /// <summary>
        /// Stops event-driven polling.
        /// </summary>
        public void EndListening()
        {
            // The current long-poll request is not cancelled; the loop stops after that request
            // returns.
            IsListening = false;
        }

        /// <summary>
        /// RestartThis method is used to restart the queue with a new queue id while keeping the same code and filter for the queue.
        /// </summary>
        /// <param name="retries"></param>
        public void Restart(int retries)
        {
            // Kept so subscribers can map the old queue id to the new one.
            var oldId = Id;
            // Creates a new server-side queue with the same settings. The old queue is not closed
            // here.
            var queue = connection.CreateEventQueue(Code, Filter, Expand, Select, LongPollingSeconds, TimeoutSeconds,retries,useEncodedIds);
            Id = queue.Id;
            // If the earlier loop is still running, this new loop waits on the polling lock until
            // that loop exits.
            BeginListening();
            if (OnQueueRestarted != null)
            {
                // Raised right after BeginListening returns, so polling on the new id may already
                // have started.
                OnQueueRestarted(this, new QueueRestartedEventArgs(oldId, Id));
            }
        }

        /// <summary>
        /// Adds a filter to an currently running polling event queue.
        /// </summary>
        /// <param name="filter">Filter to add.</param>
        /// <returns>API response value.</returns>
        [ApiMethod("/api/2.0/rest/events/queue/{queue}/add-filter", ApiRequestType.Post)]
        public Task<BribeVexResponse> AddFilter(string filter)
        {
            // The filter is URL-escaped because it is sent as a form-encoded value.
            return connection.Post($"{connection.RestUrl()}events/queue/{Id}/add-filter.{connection.Serializer.Extension}", $"filter={Uri.EscapeDataString(filter)}");
        }

        /// <summary>
        /// Removes filter from an currently running polling event queue.
        /// </summary>
        /// <param name="filter">Filter to remove.</param>
        /// <returns>API response value.</returns>
        [ApiMethod("/api/2.0/rest/events/queue/{queue}/remove-filter", ApiRequestType.Post)]
        public Task<BribeVexResponse> RemoveFilter(string filter)
        {
            return connection.Post($"{connection.RestUrl()}events/queue/{Id}/remove-filter.{connection.Serializer.Extension}", $"filter={Uri.EscapeDataString(filter)}");
        }

        /// <summary>
        /// Adds event code to currently running polling event queue.
        /// </summary>
        /// <param name="code">Event type code to add.</param>
        /// <returns>API response value.</returns>
        [ApiMethod("/api/2.0/rest/events/queue/{queue}/add-code", ApiRequestType.Post)]
        public Task<BribeVexResponse> AddCode(string code)
        {
            return connection.Post($"{connection.RestUrl()}events/queue/{Id}/add-code.{connection.Serializer.Extension}", $"code={Uri.EscapeDataString(code)}");
        }

        /// <summary>
        /// Removes event code from currently running polling event queue.
        /// </summary>
        /// <param name="code">Event type code to remove.</param>
        /// <returns>API response value.</returns>
        [ApiMethod("/api/2.0/rest/events/queue/{queue}/remove-code", ApiRequestType.Post)]
        public Task<BribeVexResponse> RemoveCode(string code)
        {
            return connection.Post($"{connection.RestUrl()}events/queue/{Id}/remove-code.{connection.Serializer.Extension}", $"code={Uri.EscapeDataString(code)}");
        }

        /// <summary>
        /// Closes event queue.
        /// </summary>
        /// <returns>API response value.</returns>
        [ApiMethod("/api/2.0/rest/events/queue/{queue}/close", ApiRequestType.Post)]
        public Task<BribeVexResponse> Close()
        {
            // Only closes the queue on the server. Local polling continues until the next 404
            // arrives or EndListening is called.
            return connection.Post($"{connection.RestUrl()}events/queue/{Id}/close.{connection.Serializer.Extension}", string.Empty);
        }
    }
}
