using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// This is the model for a telemetry reading that you can retrieve using the REST API.
    /// </summary>
    [Serializable]
    public abstract class TelemetryReading : Resource
    {
        /// <summary>
        /// The sub second time the telemetry was read.
        /// </summary>
        [FieldName("date-read")]
        public ApiDateTime DateRead { get; protected set; }

        /// <summary>
        /// The current maximum optimal value for the range.
        /// </summary>
        [FieldName("max-optimal")]
        public decimal? MaxOptimal { get; protected set; }

        /// <summary>
        /// The current maximum tolerance for the range.
        /// </summary>
        [FieldName("max-tolerance")]
        public decimal? MaxTolerance { get; protected set; }

        /// <summary>
        /// The current minimum optimal value for the range.
        /// </summary>
        [FieldName("min-optimal")]
        public decimal? MinOptimal { get; protected set; }

        /// <summary>
        /// The current minimum tolerance for the range.
        /// </summary>
        [FieldName("min-tolerance")]
        public decimal? MinTolerance { get; protected set; }

        /// <summary>
        /// The sensor that sent the request to record the telemetry read.
        /// </summary>
        [FieldName("sensor")]
        public Sensor Sensor { get; protected set; }

        /// <summary>
        /// The value of the telemetry read.
        /// </summary>
        [FieldName("telemetry-status")]
        public TelemetryStatus TelemetryStatus { get; protected set; }

        /// <summary>
        /// The type of the telemetry read.
        /// </summary>
        [FieldName("telemetry-type")]
        public TelemetryType TelemetryType { get; protected set; }

        /// <summary>
        /// The value of the telemetry read.
        /// </summary>
        [FieldName("value")]
        public decimal? Value { get; protected set; }

        /// <summary>
        /// Constructs a blank telemetry reading object.
        /// </summary>
        protected TelemetryReading() { }

        /// <summary>
        /// Gets the simple string representation of this resource.
        /// </summary>
        /// <returns>The string representation of this resource.</returns>
        public override string ToString() { return Value.ToString(); }
    }
}
