using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// This is the model for a task definition that you can retrieve using the REST API.
    /// </summary>
    [Serializable]
    [ElementType("task-definition")]
    public class TaskDefinition : ReferenceResource, IUpdatable
    {
        /// <summary>
        /// The name of the task definition.
        /// </summary>
        [FieldName("name"), RequiredField]
        public string Name { get; set; }

        /// <summary>
        /// The description of the task definition.
        /// </summary>
        [FieldName("description"), Multiline]
        public string Description { get; set; }

        /// <summary>
        /// The period, in minutes, from when the task is due at which the task is a candidate for being escalated to a higher priority.
        /// </summary>
        [FieldName("grace-period")]
        public int? GracePeriod { get; set; }

        /// <summary>
        /// The period, in minutes, from when the task is due at which an alert will be sent to the people assigned to the task.
        /// </summary>
        [FieldName("reminder-period")]
        public int? ReminderPeriod { get; set; }

        /// <summary>
        /// The roles that participants will need to have in order to request this task.
        /// </summary>
        [FieldName("requesting-functional-roles")]
        public BribeVexList<FunctionalRole> RequestingFunctionalRoles { get; set; }

        /// <summary>
        /// The roles that participants will need to have in order to respond to this task.
        /// </summary>
        [FieldName("responding-functional-roles")]
        public BribeVexList<FunctionalRole> RespondingFunctionalRoles { get; set; }

        /// <summary>
        /// The functional roles that this task can be requested by.
        /// </summary>
        [FieldName("requesting-functions"), Obsolete("Removed in LBI 5.5. Use RequestingFunctionalRoles instead.")]
        public BribeVexList<FunctionalRole> RequestingFunctions { get; set; }

        /// <summary>
        /// The functional roles that this task can be responded to by.
        /// </summary>
        [FieldName("responding-functions"), Obsolete("Removed in LBI 5.5. Use RespondingFunctionalRoles instead.")]
        public BribeVexList<FunctionalRole> RespondingFunctions { get; set; }

        /// <summary>
        /// Determines if a user must belong to all roles specified to complete the task. Default is false. If you set this to false, the user must belong to at least one of the roles specified.
        /// </summary>
        [FieldName("single-role-completes")]
        public bool? SingleRoleCompletes { get; set; }

        /// <summary>
        /// The custom task options that will appear for this task when it is requested or completed.
        /// </summary>
        [FieldName("task-options")]
        public BribeVexList<TaskOption> TaskOptions { get; set; }

        /// <summary>
        /// Constructs a blank task definition object.
        /// </summary>
        protected TaskDefinition()
        {
            // All five lists start empty, never null, so VariableString can read Count without
            // null checks.
            RequestingFunctionalRoles = new BribeVexList<FunctionalRole>();
            RespondingFunctionalRoles = new BribeVexList<FunctionalRole>();
            RequestingFunctions = new BribeVexList<FunctionalRole>();
            RespondingFunctions = new BribeVexList<FunctionalRole>();
            TaskOptions = new BribeVexList<TaskOption>();
        }

        /// <summary>
        /// Constructs a task definition object with various properties specified.
        /// </summary>
        /// <param name="name">The name of the new task definition.</param>
        protected TaskDefinition(string name)
        {
            RequestingFunctionalRoles = new BribeVexList<FunctionalRole>();
            RespondingFunctionalRoles = new BribeVexList<FunctionalRole>();
            RequestingFunctions = new BribeVexList<FunctionalRole>();
            RespondingFunctions = new BribeVexList<FunctionalRole>();
            TaskOptions = new BribeVexList<TaskOption>();
            Name = name;
        }

        #region IUpdatable members
        string IUpdatable.VariableString() { return VariableString(); }

        string IUpdatable.VariableString(params string[] fields) { return VariableString(fields); }
        #endregion

        /// <summary>
        /// Name is always escaped and sent, so it must be non-null, or Uri.EscapeDataString throws.
        /// Lists are sent only when they have items, so an empty list never clears roles on the
        /// server.
        /// </summary>
        internal override string VariableString()
        {
            StringBuilder sb = new StringBuilder(base.VariableString());

            sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            // bool.ToString() gives "True" or "False" with a capital letter.
            if (SingleRoleCompletes != null) { sb.AppendFormat("&single-role-completes={0}", SingleRoleCompletes.ToString()); }
            if (!string.IsNullOrEmpty(Description)) { sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description)); }
            // Periods are in minutes; 30 is written as "&grace-period=30".
            if (GracePeriod != null) { sb.AppendFormat("&grace-period={0}", GracePeriod); }
            if (ReminderPeriod != null) { sb.AppendFormat("&reminder-period={0}", ReminderPeriod); }
            if (RequestingFunctionalRoles.Count > 0) { sb.Append(RequestingFunctionalRoles.ToApiAddString("requesting-functional-roles")); }
            if (RespondingFunctionalRoles.Count > 0) { sb.Append(RespondingFunctionalRoles.ToApiAddString("responding-functional-roles")); }
            // Obsolete lists are still sent when they have items, alongside the newer
            // functional-role fields.
            if (RequestingFunctions.Count > 0) { sb.Append(RequestingFunctions.ToApiAddString("requesting-functions")); }
            if (RespondingFunctions.Count > 0) { sb.Append(RespondingFunctions.ToApiAddString("responding-functions")); }
            if (TaskOptions.Count > 0) { sb.Append(TaskOptions.ToApiAddString("task-options")); }

            return sb.ToString();
        }

        /// <summary>
        /// Writes only the named fields. A null nullable field such as GracePeriod gives an empty
        /// value like "&amp;grace-period=", while a null Description throws.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder(base.VariableString(fields));

            foreach (string field in fields)
            {
                if (field == "Name") { sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name)); }
                else if (field == "Description") { sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description)); }
                else if (field == "GracePeriod") { sb.AppendFormat("&grace-period={0}", GracePeriod.ToString()); }
                else if (field == "ReminderPeriod") { sb.AppendFormat("&reminder-period={0}", ReminderPeriod.ToString()); }
                else if (field == "RequestingFunctionalRoles") { sb.Append(RequestingFunctionalRoles.ToApiAddString("requesting-functional-roles")); }
                else if (field == "RespondingFunctionalRoles") { sb.Append(RespondingFunctionalRoles.ToApiAddString("responding-functional-roles")); }
                else if (field == "RequestingFunctions") { sb.Append(RequestingFunctions.ToApiAddString("requesting-functions")); }
                else if (field == "RespondingFunctions") { sb.Append(RespondingFunctions.ToApiAddString("responding-functions")); }
                else if (field == "SingleRoleCompletes") { sb.AppendFormat("&single-role-completes={0}", SingleRoleCompletes.ToString()); }
                else if (field == "TaskOptions") { sb.Append(TaskOptions.ToApiAddString("task-options")); }
            }

            return sb.ToString();
        }

        internal static string Path { get { return "task-definitions"; } }
    }
}
