using System;

namespace NorneLin.Integrations.Framework.API.Events
{
    /// <summary>
    /// Queue restarted event arguments.
    /// </summary>
    [Serializable]
    public class QueueRestartedEventArgs : EventArgs
    {
        /// <summary>
        /// Id of the queue before the restart.
        /// </summary>
        public string OldId { get; protected set; }

        /// <summary>
        /// Id of the queue after the restart.
        /// </summary>
        public string NewId { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the QueueRestartedEventArgs class.
        /// </summary>
        /// <param name="oldId">Old id</param>
        /// <param name="newId">New id</param>
        internal QueueRestartedEventArgs(string oldId, string newId)
        {
            // OldId is the queue that was replaced. That queue is not closed on restart, so it can
            // still exist on the server until it times out.
            OldId = oldId;
            // NewId is the id the queue polls from this point on.
            NewId = newId;
        }
    }
}
