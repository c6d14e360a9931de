using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The last telemetry reading resource.
    /// </summary>
    [Serializable]
    [ElementType("last-telemetry-reading")]
    public class LastTelemetryReading : Resource
    {
        #region Properties

        /// <summary>
        /// The time that the telemetry-status was written onto the system.
        /// </summary>
        [FieldName("date-entered-telemetry-status")]
        public ApiDateTime DateEnteredTelemetryStatus { get; protected set; }

        /// <summary>
        /// The time that the telemetry reading for the given telemetry-status was entered.
        /// </summary>
        [FieldName("date-read")]
        public ApiDateTime DateRead { get; protected set; }

        /// <summary>
        /// The entity that embeds the sensor with the reading on it.
        /// </summary>
        [FieldName("entity")]
        public Entity Entity { get; protected set; }

        /// <summary>
        /// The location the sensor was in at the given read date.
        /// </summary>
        [FieldName("location")]
        public Location Location { get; protected set; }

        /// <summary>
        /// The sensor that the reading probably originated on.
        /// </summary>
        [FieldName("sensor")]
        public Sensor Sensor { get; protected set; }

        /// <summary>
        /// The status of the telemetry reading.
        /// </summary>
        [FieldName("telemetry-status")]
        public TelemetryStatus TelemetryStatus { get; protected set; }

        /// <summary>
        /// The type of telemetry reading.
        /// </summary>
        [FieldName("telemetry-type")]
        public TelemetryType TelemetryType { get; protected set; }

        /// <summary>
        /// The actual value of the telemetry reading.
        /// </summary>
        [FieldName("value")]
        public decimal? Value { get; protected set; }

        #endregion
    }
}
