using System;
using System.Collections.Generic;
using NorneLin.Integrations.Framework.Serialization.Json;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Events
{
    /// <summary>
    /// Event API object.
    /// </summary>
    [Serializable]
    [ElementType("event")]
    public class BribevexEvent
    {

        /// <summary>
        /// Initializes a new instance of the BribevexEvent class.
        /// </summary>
        internal BribevexEvent()
        {
            // Initialised here so Attributes is never null, even when an event carries no
            // attributes.
            Attributes = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets or sets the provider that posted the event data.
        /// </summary>
        [FieldName("provider")]
        public string Provider { get; set; }

        /// <summary>
        /// Gets or sets the event data type code. This is used to easily filter out events that aren't required.
        /// </summary>
        [FieldName("event-type")]
        public string EventType { get; set; }

        /// <summary>
        /// Gets or sets event date and time.
        /// </summary>
        [FieldName("date")]
        public ApiDateTime EventDateTime { get; set; }

        /// <summary>
        /// Gets or sets the resource this event is associated to.
        /// </summary>
        [FieldName("resource")]
        public ResourceBasic EventResource { get; set; }

        /// <summary>
        /// Gets or sets dictionary of event central attributes.
        /// </summary>
        [JsonConverter(typeof(ObjectDictionaryConverter))]
        public Dictionary<string, object> Attributes { get; protected set; }

        /// <summary>
        /// The raw JSON of the event
        /// </summary>
        public string RawData { get; set; }

        /// <summary>
        /// Returns the raw data of the event.
        /// </summary>
        /// <returns>The raw data of the event.</returns>
        public override string ToString()
        {
            // Returns null when RawData was never set.
            return RawData;
        }
    }
}
