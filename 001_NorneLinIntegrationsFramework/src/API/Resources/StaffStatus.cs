using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query the Statuses of a Staff. These are user defined statuses that are assigned to
    /// Staff to customize staff workflows.
    /// </summary>
    [Serializable]
    [ElementType("staff-status")]
    public class StaffStatus : EntityStatus, IUpdatable
    {
        /// <summary>
        /// The default constructor
        /// </summary>
        public StaffStatus() : base()
        {
            //no-op     
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name</param>
        public StaffStatus(string name) : base(name)
        {
            //no-op
        }

        #region VariableString
        /// <summary>
        /// Explicit interface forwarding, so IUpdatable callers get the query string that
        /// EntityStatus builds. This type adds no fields.
        /// </summary>
        string IUpdatable.VariableString()
            => VariableString();

        /// <summary>
        /// Only the named fields go into the update string; see the base overload for how names are
        /// matched.
        /// </summary>
        string IUpdatable.VariableString(params string[] fields)
            => VariableString(fields);
        #endregion

        internal static new string Path
        {
            // Hides the base Path, so statuses are created and updated at this segment.
            get { return "staff-statuses"; }
        }
    }
}
