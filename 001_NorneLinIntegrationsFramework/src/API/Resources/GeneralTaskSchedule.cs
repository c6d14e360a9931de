using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The task-schedule of task-definition type of general task.
    /// </summary>
    [Serializable]
    [ElementType("general-task-schedule")]
    public class GeneralTaskSchedule : TaskSchedule, IUpdatable
    {
        #region Contructor(s)

        /// <summary>
        /// The base constructor for <see cref="GeneralTaskSchedule"/>.
        /// </summary>
        public GeneralTaskSchedule()
            : base()
        {
        }

        /// <summary>
        /// The full constructor for <see cref="GeneralTaskSchedule"/>.
        /// </summary>
        public GeneralTaskSchedule(BribeVexList<FunctionalRole> assignees, ApiDateTime startDate, ApiDateTime endDate, string schedulePattern, TaskDefinition taskDefinition) : base(assignees, startDate, endDate, schedulePattern, taskDefinition)
        {
        }

        #endregion

        #region Protected/Internal Region

        /// <inheritdoc />
        string IUpdatable.VariableString()
        {
            // Passes through to the TaskSchedule body builders, so no schedule fields are added
            // here.
            return VariableString();
        }

        /// <inheritdoc />
        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Path for schedules of the general task type.
        /// </summary>
        internal new static string Path => "task-schedules/general-tasks";

        #endregion
    }
}
