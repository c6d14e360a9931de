using System;

namespace NorneLin.Integrations.Framework.API.Events
{
    /// <summary>
    /// Queue terminated event arguments.
    /// </summary>
    [Serializable]
    public class QueueTerminatedEventArgs : EventArgs
    {
        /// <summary>
        /// Exception.
        /// </summary>
        public Exception Exception { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the QueueTerminatedEventArgs class.
        /// </summary>
        /// <param name="exception">The exception that caused the queue to terminate.</param>
        public QueueTerminatedEventArgs(Exception exception)
        {
            // May be the API response's own exception or a wrapper holding the HTTP code and
            // content.
            Exception = exception;
        }
    }
}
