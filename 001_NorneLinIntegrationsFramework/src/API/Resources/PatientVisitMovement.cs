using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents a specific instance of a patient visit movement.
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-movement")]
    public class PatientVisitMovement : Movement
    {
        #region Fields and Properties

        /// <summary>
        /// The patient visit object that this entry references.
        /// </summary>
        [FieldName("patient-visit")]
        public PatientVisit PatientVisit { get; protected set; }

        #endregion
        #region Fields necessary for base functionality

        /// <summary>
        /// Relative REST path for movement history, read through reflection by the loaders.
        /// </summary>
        internal static string Path
        {
            get { return "history/movements/patient-visit"; }
        }
        #endregion
        /// <summary>
        /// Constructor for Deserializer
        /// </summary>
        public PatientVisitMovement()
        {
        }
    }
}
