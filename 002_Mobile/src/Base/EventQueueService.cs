/*
 * Connects the framework's event queue to the app. StartListening creates a manager and then, on a
 * background task, an alert-filtered queue for the current API connection; HandleEvents re-raises
 * that queue's events one by one as BribevexEventReceived. StopListening and Dispose tear the
 * manager down.
 */
using NorneLin.Integrations.Framework.API.Events;
using NorneLin.Integrations.Framework.Processes;
using System;

namespace Mobile.Base
{
    /// <summary>
    /// Listens to one BribeVex event queue of alert events for the signed-in session.
    /// </summary>
    public class EventQueueService : IEventQueueService
    {
        public const string AlertFilter = "this.element-type eq 'alert'";

        public event EventHandler<BribevexEventArgs> BribevexEventReceived;

        private readonly IAuthService authService;
        private EventQueueManager manager;

        public EventQueueService(IAuthService authService)
        {
            this.authService = authService;
        }

        public void StartListening()
        {
            var connection = authService.ApiConnection;
            // The call does nothing when there is no connection or a manager already exists.
            if (connection == null || manager != null)
                return;

            // The field is set before the task starts, so StopListening can dispose a manager
            // whose queue is still being created.
            var queueManager = manager = new EventQueueManager();
            queueManager.Start();
            // Plain (long) ids, as the staff loads use, so alert and staff location ids compare.
            System.Threading.Tasks.Task.Run(() =>
            {
                var queue = queueManager.CreateQueue(connection, AlertFilter, useEncodedIds: false);
                // Registration runs under the same lock StopListening takes to dispose, and only
                // while the manager still reports Running.
                lock (queueManager)
                {
                    if (queueManager.Running)
                        queueManager.RegisterQueue("alerts", queue, HandleEvents);
                }
            });
        }

        public void StopListening()
        {
            var queueManager = manager;
            // The field is cleared before disposing, so a later StartListening can start a fresh
            // manager.
            manager = null;
            if (queueManager != null)
                lock (queueManager)
                    queueManager.Dispose();
        }

        public void HandleEvents(QueueDataEventArgs e)
        {
            foreach (var ev in e.Events)
                BribevexEventReceived?.Invoke(this, new BribevexEventArgs { BribevexEvent = ev });
        }

        public void Dispose()
        {
            StopListening();
        }
    }
}
