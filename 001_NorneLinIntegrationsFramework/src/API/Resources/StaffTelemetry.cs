using System;
using NorneLin.Integrations.Framework.API;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query the telemetry reading history of a Staff element in BribeVex.
    /// </summary>
    [Serializable]
    [ElementType("staff-telemetry")]
    public class StaffTelemetry : TelemetryReading
    {
        /// <summary>
        /// Represents the Staff resource that sent this StaffTelemetry reading.
        /// </summary>
        [FieldName("resource-reporting")]
        public Staff ResourceReporting
        {
            // The staff member that sent the reading, read from "resource-reporting". The staff
            // history queries filter on this property.
            get;
            protected set;
        }

        internal static new string Path
        {
            // Hides the base Path, so staff telemetry is read from its own history segment.
            get { return "history/telemetry/staff"; }
        }

        /// <summary>
        /// This constructor is here for Newtonsoft deserialization support.
        /// It should not be used by user code.
        /// </summary>
        protected StaffTelemetry() : base()
        {
            //no-op
        }
    }
}
