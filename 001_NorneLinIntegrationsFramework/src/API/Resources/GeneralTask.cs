using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The task of task-definition type of general task.
    /// </summary>
    [Serializable]
    [ElementType("general-task")]
    public class GeneralTask : Task
    {
        #region Contructor(s)

        /// <summary>
        /// The base constructor for <see cref="GeneralTask"/>.
        /// </summary>
        public GeneralTask()
            : base()
        {
        }

        /// <summary>
        /// The full constructor for <see cref="GeneralTask"/>.
        /// </summary>
        public GeneralTask(BribeVexList<FunctionalRole> assignees, ApiDateTime scheduled, TaskDefinition taskDefinition) : base(assignees, scheduled, taskDefinition)
        {
        }

        #endregion

        #region Protected/Internal Region

        /// <summary>
        /// Shares all fields with Task; only the resource path differs, which sends requests to the
        /// general-task collection.
        /// </summary>
        internal new static string Path => "tasks/general-tasks";

        #endregion
    }
}
