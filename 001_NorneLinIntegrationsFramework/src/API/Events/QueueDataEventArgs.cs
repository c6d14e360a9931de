using System;
using System.Collections.Generic;

namespace NorneLin.Integrations.Framework.API.Events
{
    /// <summary>
    /// Queue data event arguments.
    /// </summary>
    [Serializable]
    public class QueueDataEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the events retrieved from the event queue.
        /// </summary>
        public List<BribevexEvent> Events { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the QueueDataEventArgs class.
        /// </summary>
        /// <param name="events">Array of bribevex event objects.</param>
        public QueueDataEventArgs(List<BribevexEvent> events) 
        {
            // The list is stored as passed in, not copied, so handlers share it with the caller.
            Events = events;
        }
    }
}
