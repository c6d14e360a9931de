/*
 * Exposes general task definitions as an updatable TaskDefinition subtype. The explicit IUpdatable
 * methods forward to the VariableString overloads this class inherits, Path supplies the route
 * segment, and a static method loads the caller's own definitions.
 */
using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The task-definition of task-definition type of general task.
    /// </summary>
    [Serializable]
    [ElementType("general-task-definition")]
    public class GeneralTaskDefinition : TaskDefinition, IUpdatable
    {
        #region Contructor(s)

        /// <summary>
        /// The base constructor for <see cref="GeneralTaskDefinition"/>.
        /// </summary>
        public GeneralTaskDefinition()
            : base()
        {
        }

        /// <summary>
        /// The string-defining constructor for <see cref="GeneralTaskDefinition"/>.
        /// </summary>
        public GeneralTaskDefinition(string name) : base(name)
        {
        }

        #endregion

        #region Protected/Internal Region

        /// <inheritdoc />
        string IUpdatable.VariableString()
        {
            // An explicit interface member cannot be called by simple name inside the class, so
            // this call binds to the inherited VariableString rather than recursing.
            return VariableString();
        }

        /// <inheritdoc />
        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        internal new static string Path => "task-definitions/general-tasks";

        #endregion

        #region API Methods

        #region Predefined Task Definition Endpoints

        /// <summary>
        /// The literal id "my" replaces a real id, so the URL becomes the general-task definitions
        /// path plus "/my", then the serializer's extension; a null convention is passed on
        /// unchanged.
        /// </summary>
        [ApiMethod("/api/2.0/rest/task-definitions/general-tasks/my", ApiRequestType.Get)]
        public static Task<BribeVexDataListResponse<GeneralTaskDefinition>> LoadAllMyTasks(IApiConnection connection, ApiCollectionConvention<GeneralTaskDefinition> convention = null)
        {
            return connection.GetResourceList<GeneralTaskDefinition>($"{connection.CreateByIdUrl<GeneralTaskDefinition>("my")}.{connection.Serializer.Extension}", convention);
        }

        #endregion

        #endregion
    }
}
