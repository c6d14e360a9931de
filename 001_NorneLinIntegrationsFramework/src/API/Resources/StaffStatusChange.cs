using NorneLin.Integrations.Framework.API;
using Newtonsoft.Json;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query the status change history of a Staff element in BribeVex.
    /// </summary>
    [Serializable]
    [ElementType("staff-status-change")]
    public class StaffStatusChange : StatusChange
    {
        /// <summary>
        /// The staff member whose status has been changed.
        /// </summary>
        [FieldName("staff")]
        public Staff Staff
        {
            // Set only on deserialization, because a status change is history and is never written
            // back.
            get;
            protected set;
        }

        /// <summary>
        /// The staff member's status after this status change has been applied.
        /// </summary>
        [FieldName("status")]
        public StaffStatus Status
        {
            // Typed as StaffStatus, which hides any base status member, so callers get the
            // staff-specific type.
            get;
            protected set;
        }

        internal static new string Path
        {
            // Hides the base Path, so staff status changes are read from their own history
            // segment.
            get { return "history/status-changes/staff"; }
        }

        internal static new string Version
        {
            // Hides the base Version. It is a static member, so only code that names this type
            // sees "internal".
            get { return "internal"; }
        }

    }
}
