using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// This is the model for a task option that you can retrieve using the REST API.
    /// </summary>
    [Serializable]
    [ElementType("task-option")]
    public class TaskOption : Resource
    {
        /// <summary>
        /// The definition of the task that this option is associated to.
        /// </summary>
        [FieldName("task-definition")]
        public TaskDefinition TaskDefinition { get; protected set; }

        /// <summary>
        /// The name of the task option.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Constructs a blank task option object.
        /// </summary>
        protected TaskOption() { }

        /// <summary>
        /// Relative path for task options, appended to the API base by the connection.
        /// </summary>
        internal static string Path { get { return "task-options"; } }

        /// <summary>
        /// Reports "internal" whatever server version is passed in.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }

        /// <summary>
        /// Gets the simple string representation of this resource.
        /// </summary>
        /// <returns>The string representation of this resource.</returns>
        public override string ToString() { return Name; }
    }
}
