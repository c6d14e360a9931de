using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an instance of tasks for a particular patient.
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-task")]
    public class PatientVisitTask : Task, IUpdatable
    {
        /// <summary>
        /// Represents the patient visit to this task.
        /// </summary>
        [FieldName("patient-visit")]
        [RequiredField]
        public PatientVisit PatientVisit { get; set; }

        /// <summary>
        /// Constructor for Deserializer
        /// </summary>
        public PatientVisitTask()
        {
        }

        /// <summary>
        /// Creates a new instance of a PatientVisitTask
        /// </summary>
        /// <param name="assignees">List of functional roles that will be assigned to this task</param>
        /// <param name="scheduled">When action will occur</param>
        /// <param name="taskDefinition">The type of task (Collection, Acknowledgment)</param>
        /// <param name="patientVisit">The patient visit associated with this task</param>
        public PatientVisitTask(BribeVexList<FunctionalRole> assignees, ApiDateTime scheduled, TaskDefinition taskDefinition, PatientVisit patientVisit)
            : base(assignees, scheduled, taskDefinition)
        {
            PatientVisit = patientVisit;
        }

        #region Implementation to support for resource update methods

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }


        /// <summary>
        /// The base task fields come first and the patient visit is always appended, so a null
        /// PatientVisit throws here.
        /// </summary>
        internal override string VariableString()
        {
            StringBuilder sb = new StringBuilder(base.VariableString());

            sb.AppendFormat("&patient-visit={0}", PatientVisit.Id);

            return sb.ToString();
        }


        /// <summary>
        /// Only "PatientVisit" is handled here; every other field name is left to the base Task
        /// builder.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder(base.VariableString(fields));

            foreach (string field in fields)
            {
                if (field == "PatientVisit")
                {
                    // The id is not escaped, so it must not contain '&' or '='.
                    sb.AppendFormat("&patient-visit={0}", PatientVisit.Id);
                }
            }

            return sb.ToString();
        }
        #endregion


        /// <summary>
        /// Relative REST path for patient tasks, read through reflection.
        /// </summary>
        internal static string Path
        {
            get { return "tasks/patient-tasks"; }
        }

    }
}
