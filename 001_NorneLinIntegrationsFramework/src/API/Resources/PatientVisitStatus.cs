using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Defines a patient visit status
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-status")]
    public class PatientVisitStatus : EntityStatus, IUpdatable
    {
        /// <summary>
        /// Constructor for Deserialization
        /// </summary>
        public PatientVisitStatus()
        {
        }

        /// <summary>
        /// Creates a new instance with name
        /// </summary>
        /// <param name="name">The display name of the patient visit status</param>
        public PatientVisitStatus(string name) : base(name) { }

        #region Implementation to support for resource update methods
        /// <summary>
        /// These explicit members expose the base string builders through IUpdatable. Status adds
        /// no fields of its own, so the update body is EntityStatus's.
        /// </summary>
        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }
        #endregion

        #region Fields and Properties necessary for base functionality

        /// <summary>
        /// Relative REST path for the status collection, read through reflection.
        /// </summary>
        internal static string Path
        {
            get { return "patient-visit-statuses"; }
        }

        #endregion
    }
}
