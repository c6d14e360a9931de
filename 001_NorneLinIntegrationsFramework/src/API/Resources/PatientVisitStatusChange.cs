using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents a specific instance of a patient visit status change history.
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-status-change")]
    public class PatientVisitStatusChange : StatusChange
    {
        /// <summary>
        /// The patient visit object this entry references.
        /// </summary>
        [FieldName("patient-visit")]
        public PatientVisit PatientVisit { get; protected set; }

        /// <summary>
        /// The status that was assigned to the patient visit during this event.
        /// </summary>
        [FieldName("status")]
        public PatientVisitStatus Status { get; protected set; }

        /// <summary>
        /// Relative REST path for status-change history.
        /// </summary>
        internal static string Path
        {
            get { return "history/status-changes/patient-visit"; }
        }

        /// <summary>
        /// Reports the "internal" API version as a static property, whereas the other history types
        /// override GetApiVersion.
        /// </summary>
        internal static string Version
        {
            get { return "internal"; }
        }

        /// <summary>
        /// Constructor for Deserializer
        /// </summary>
        public PatientVisitStatusChange()
        {
        }
    }
}
