namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// This is the model for a task status that you can retrieve using the REST API.
    /// </summary>
    [ElementType("task-status")]
    public class TaskStatus : Resource
    {
        /// <summary>
        /// The description of the task status.
        /// </summary>
        [FieldName("description")]
        public string Description { get; protected set; }

        /// <summary>
        /// The icon representing the task status. Only returned by the API if requested.
        /// </summary>
        [FieldName("icon")]
        public BinaryData Icon { get; protected set; }

        /// <summary>
        /// The name of the task status.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Constructs a blank task status object.
        /// </summary>
        protected TaskStatus() { }

        /// <summary>
        /// The status values below are set from outside this class and stay null until they are
        /// filled in.
        /// </summary>
        internal static string Path { get { return "task-statuses"; } }

        /// <summary>
        /// The status that is used for tasks that are waiting to become due.
        /// </summary>
        [StaticResource("Due")]
        public static TaskStatus Due { get; internal set; }

        /// <summary>
        /// The status that is used for tasks that have been completed.
        /// </summary>
        [StaticResource("Completed")]
        public static TaskStatus Completed { get; internal set; }

        /// <summary>
        /// The status that is used for tasks that have been cancelled.
        /// </summary>
        [StaticResource("Cancelled")]
        public static TaskStatus Cancelled { get; internal set; }

        /// <summary>
        /// The status that is used for tasks that remain open and unable to be completed within their configured grace period.
        /// </summary>
        [StaticResource("Overdue")]
        public static TaskStatus Overdue { get; internal set; }

        /// <summary>
        /// The status that is used for tasks that have been scheduled.
        /// </summary>
        [StaticResource("Scheduled")]
        public static TaskStatus Scheduled { get; internal set; }

        /// <summary>
        /// Gets the simple string representation of this resource.
        /// </summary>
        /// <returns>The string representation of this resource.</returns>
        public override string ToString() { return Name; }
    }
}
