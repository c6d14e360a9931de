using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an instance of patient visit telemetry data.
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-telemetry")]
    public class PatientVisitTelemetry : TelemetryReading
    {
        #region Fields and Properties

        /// <summary>
        /// The patient visit that this telemetry was received from.
        /// </summary>
        [FieldName("resource-reporting")]
        public PatientVisit ResourceReporting { get; protected set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Used only by serializer
        /// </summary>
        protected PatientVisitTelemetry() { }

        #endregion

        #region Fields necessary for base functionality

        /// <summary>
        /// Relative REST path for telemetry history, read through reflection.
        /// </summary>
        internal static string Path
        {
            get { return "history/telemetry/patient-visit"; }
        }
        #endregion
    }
}
