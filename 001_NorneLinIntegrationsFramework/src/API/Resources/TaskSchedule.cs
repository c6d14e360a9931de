using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// This is the model for a task schedule that you can retrieve using the REST API.
    /// </summary>
    [Serializable]
    public class TaskSchedule : Resource
    {
        /// <summary>
        /// The roles that the tasks generated from the schedule are to be assigned to.
        /// </summary>
        [FieldName("assignees"), RequiredField]
        public BribeVexList<FunctionalRole> Assignees { get; set; }

        /// <summary>
        /// The staff that created the schedule.
        /// </summary>
        [FieldName("created-by")]
        public Staff CreatedBy { get; protected set; }

        /// <summary>
        /// The end date for the task schedule.
        /// </summary>
        [FieldName("end-date"), RequiredField]
        public ApiDateTime EndDate { get; set; }

        /// <summary>
        /// The pattern to use when creating tasks based on the schedule.
        /// </summary>
        [FieldName("schedule-pattern"), RequiredField]
        public string SchedulePattern { get; set; }

        /// <summary>
        /// The start date for the task schedule.
        /// </summary>
        [FieldName("start-date"), RequiredField]
        public ApiDateTime StartDate { get; set; }

        /// <summary>
        /// The task definition that the task is generated from.
        /// </summary>
        [FieldName("task-definition"), RequiredField]
        public TaskDefinition TaskDefinition { get; set; }

        /// <summary>
        /// Constructs a blank task schedule object.
        /// </summary>
        protected TaskSchedule() { Assignees = new BribeVexList<FunctionalRole>(); }

        /// <summary>
        /// Constructs a task schedule object with various properties specified.
        /// </summary>
        /// <param name="assignees">The roles that the tasks generated from the schedule are to be assigned to.</param>
        /// <param name="startDate">The start date for the task schedule.</param>
        /// <param name="endDate">The end date for the task schedule.</param>
        /// <param name="schedulePattern">The pattern to use when creating tasks based on the schedule.</param>
        /// <param name="taskDefinition">The task definition that the task is generated from.</param>
        protected TaskSchedule(BribeVexList<FunctionalRole> assignees, ApiDateTime startDate, ApiDateTime endDate, string schedulePattern, TaskDefinition taskDefinition)
        {
            // The list is stored as given, not copied. Every value here is needed by
            // VariableString, which reads each one without a null check.
            Assignees = assignees;
            StartDate = startDate;
            EndDate = endDate;
            SchedulePattern = schedulePattern;
            TaskDefinition = taskDefinition;
        }

        /// <summary>
        /// Unlike the task models, this starts from an empty builder with no base fields, so the
        /// body's first separator comes only from Assignees.ToApiAddString.
        /// </summary>
        internal virtual string VariableString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(Assignees.ToApiAddString("assignees"));
            sb.AppendFormat("&end-date={0}", EndDate.ToString());
            // The pattern is escaped because it is free text. The dates rely on
            // ApiDateTime.ToString for their format.
            sb.AppendFormat("&schedule-pattern={0}", System.Uri.EscapeDataString(SchedulePattern));
            sb.AppendFormat("&start-date={0}", StartDate.ToString());
            sb.AppendFormat("&task-definition={0}", TaskDefinition.Id);

            return sb.ToString();
        }

        /// <summary>
        /// Writes only the named fields, matched exactly; unmatched names add nothing.
        /// </summary>
        internal virtual string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string field in fields)
            {
                if (field == "Assignees") { sb.Append(Assignees.ToApiAddString("assignees")); }
                if (field == "EndDate") { sb.AppendFormat("&end-date={0}", EndDate.ToString()); }
                if (field == "SchedulePattern") { sb.AppendFormat("&schedule-pattern={0}", System.Uri.EscapeDataString(SchedulePattern)); }
                if (field == "StartDate") { sb.AppendFormat("&start-date={0}", StartDate.ToString()); }
                if (field == "TaskDefinition") { sb.AppendFormat("&task-definition={0}", TaskDefinition.Id); }
            }

            return sb.ToString();
        }

        internal static string Path { get { return "task-schedules"; } }
    }
}
