/*
 * Keeps a registry of event queues, passes each queue's events to the callback registered with it,
 * and logs restarts and terminations. Start creates the registry that every other member reads, so
 * queues must be registered after Start. Stop abandons every registered queue and drops the
 * registry, after which the handlers ignore late events. Creating a queue, and restarting one
 * after an unexpected termination, both run through a backoff retry that hands its Retries count
 * to the API call. Dispose runs Stop once.
 */
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Events;
using NorneLin.Integrations.Framework.Utils;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace NorneLin.Integrations.Framework.Processes
{
    public class EventQueueManager : IDisposable
    {
        /// <summary>
        /// Null before Start and after Stop; the handlers and AbandonQueue test for null, so events
        /// that arrive then are dropped.
        /// </summary>
        private ConcurrentDictionary<EventQueue, EventQueueData> m_queues;
        private class EventQueueData
        {
            public ILogger Logger { get; set; }
            public Action<QueueDataEventArgs> EventCallback { get; set; }
            public string QueueName { get; set; }

            public EventQueueData(string queueName, ILogger logger, Action<QueueDataEventArgs> eventCallback)
            {
                QueueName = queueName;
                Logger = logger;
                EventCallback = eventCallback;
            }
        }

        /// <summary>
        /// Passes an empty code, so this path makes no version check.
        /// </summary>
        public EventQueue CreateQueue(IApiConnection apiConnection,
            string filter, string expand = "", string select = "",
            int longPollingSeconds = 15, int timeoutSeconds = 60, bool useEncodedIds = true)
        {
            return CreateQueue(apiConnection, string.Empty, filter, expand, select, longPollingSeconds, timeoutSeconds, useEncodedIds);
        }

        public EventQueue CreateQueueWithCode(IApiConnection apiConnection, string code,
            string filter = "", string expand = "", string select = "",
            int longPollingSeconds = 15, int timeoutSeconds = 60, bool useEncodedIds = true)
        {
            // Queue codes need BribeVex 4.6 or later. This is checked before any create attempt or
            // retry.
            if (apiConnection.GetBribeVexVersion() < new Version(4, 6))
            {
                throw new NotSupportedException("CreateQueueWithCode not supported on BribeVex version prior to 4.6");
            }

            return CreateQueue(apiConnection, code, filter, expand, select, longPollingSeconds, timeoutSeconds, useEncodedIds);
        }

        /// <summary>
        /// A queue that is already registered is ignored, so registering it twice neither attaches
        /// the handlers twice nor calls BeginListening again. The handlers are attached and the
        /// entry added before BeginListening, so the first event already finds its data. Start must
        /// have run first, because it creates the registry.
        /// </summary>
        public void RegisterQueue(string queueName, EventQueue queue, Action<QueueDataEventArgs> eventCallback, ILogger logger = null)
        {
            if (!m_queues.ContainsKey(queue))
            {
                queue.OnEventReceived += queue_OnEventReceived;
                queue.OnQueueRestarted += queue_OnQueueRestarted;
                queue.OnQueueTerminated += queue_OnQueueTerminated;
                m_queues.TryAdd(queue, new EventQueueData(queueName, logger, eventCallback));
                queue.BeginListening();

                logger?.Info("Started listening to event queue {0}", queueName);
            }
        }

        private void queue_OnQueueTerminated(object sender, QueueTerminatedEventArgs e)
        {
            var queue = (EventQueue)sender;

            if (m_queues?.TryGetValue(queue, out var queueData) == true)
            {
                // A termination with an exception triggers RestartQueue from within this handler.
                // A termination without one is only logged, and the queue stays registered.
                if (e.Exception != null)
                {
                    queueData.Logger?.ErrorException($"Event queue {queueData.QueueName} terminated unexpectedly. Restarting.", e.Exception);
                    RestartQueue(queue);
                }
                else
                {
                    queueData.Logger?.Warn("Event queue {0} terminated.", queueData.QueueName);
                }
            }
        }

        private void queue_OnEventReceived(object sender, QueueDataEventArgs e)
        {
            var queue = (EventQueue)sender;

            // Events from queues that are unregistered, already abandoned or stopped are dropped.
            if (m_queues?.TryGetValue(queue, out var queueData) == true)
            {
                queueData.Logger?.Debug("Received event for event queue {0}.", queueData.QueueName);

                queueData?.EventCallback.Invoke(e);
            }
        }

        private void queue_OnQueueRestarted(object sender, QueueRestartedEventArgs e)
        {
            var queue = (EventQueue)sender;

            if (m_queues?.TryGetValue(queue, out var queueData) == true)
            {
                queueData.Logger?.Warn("Event queue {0} restarted.", queueData.QueueName);
            }
        }

        public void AbandonQueue(EventQueue queue)
        {
            if (m_queues != null && queue != null && m_queues.ContainsKey(queue))
            {
                // The queue is removed before EndListening, so an event raised during shutdown no
                // longer finds it and is dropped.
                m_queues.TryRemove(queue, out var queueData);
                queue.EndListening();

                queueData?.Logger?.Info("Event queue {0} abandoned.", queueData.QueueName);
            }
        }

        /// <summary>
        /// The registry entry is left in place, so once the queue restarts its events still reach
        /// the same callback.
        /// </summary>
        private void RestartQueue(EventQueue queue)
        {
            var retry = new RetryWithExponentialBackoff<int>(200, 30000, 2);

            retry.Run(() =>
            {
                queue.Restart(retry.Retries);
            });
        }

        /// <summary>
        /// Both public create methods use this. Retries is read inside the lambda, so each attempt
        /// passes the current count to CreateEventQueue.
        /// </summary>
        private EventQueue CreateQueue(IApiConnection apiConnection,
            string code = "", string filter = "", string expand = "", string select = "",
            int longPollingSeconds = 15, int timeoutSeconds = 60, bool useEncodedIds = true)
        {
            var retry = new RetryWithExponentialBackoff<EventQueue>(200, 30000, 2);

            return retry.Run(() =>
            {
                return apiConnection.CreateEventQueue(code, filter, expand, select, longPollingSeconds, timeoutSeconds, retry.Retries, useEncodedIds);
            });
        }

        private bool disposed;
        private bool isRunning;
        public bool Running => isRunning;

        public void Start()
        {
            // Each call creates a fresh, empty registry.
            m_queues = new ConcurrentDictionary<EventQueue, EventQueueData>();
            isRunning = true;
        }

        public void Stop()
        {
            if (m_queues != null)
            {
                // AbandonQueue removes the key it is given, so each pass shrinks the registry by
                // one until it is empty.
                while (m_queues.Any())
                {
                    AbandonQueue(m_queues.Keys.First());
                }

                // With the registry null, the handlers ignore events from any queue that still
                // fires.
                m_queues = null;
            }
            isRunning = false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated Dispose calls do nothing, so Stop runs at most once
        /// from here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    this.Stop();
                }

                // Note disposing has been done.
                disposed = true;
            }
        }
    }
}
