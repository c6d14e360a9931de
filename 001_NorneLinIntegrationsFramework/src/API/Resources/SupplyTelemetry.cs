using NorneLin.Integrations.Framework.API;
using Newtonsoft.Json;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query the telemetry reading history of a Supply element in BribeVex.
    /// </summary>
    [Serializable]
    [ElementType("supply-telemetry")]
    public class SupplyTelemetry : TelemetryReading
    {
        /// <summary>
        /// Represents the Supply resource that sent this SupplyTelemetry reading.
        /// </summary>
        [FieldName("resource-reporting")]
        public Supply ResourceReporting
        {
            // The filter field for GetTelemetryHistory. Only deserialization sets it.
            get;
            protected set;
        }

        internal static new string Path
        {
            // Hides the base Path, so supply telemetry is read from its own history segment.
            get { return "history/telemetry/supply"; }
        }

        /// <summary>
        /// This constructor is here for Newtonsoft deserialization support.
        /// It should not be used by user code.
        /// </summary>
        protected SupplyTelemetry() : base()
        {
            //no-op
        }
    }
}
