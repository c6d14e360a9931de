/*
 * Represents a telemetry reading reported by a location, adding the reporting location to the base
 * reading and naming the history/telemetry/location path.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("location-telemetry")]
    public class LocationTelemetry : TelemetryReading
    {
        [FieldName("resource-reporting")]
        public Location ResourceReporting { get; protected set; }

        #region Constructors

        /// <summary>
        /// Protected, so outside code cannot create one with new.
        /// </summary>
        protected LocationTelemetry() : base() { }

        #endregion Constructors

        #region URL Properties

        internal static string Path
        {
            get
            {
                return "history/telemetry/location";
            }
        }

        #endregion URL Properties

        #region Static Methods

        #endregion Static Methods
    }
}
