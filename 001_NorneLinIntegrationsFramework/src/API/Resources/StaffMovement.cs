using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an BribeVex StaffMovement resource, which allows one
    /// to get movement history for a staff member.
    /// </summary>
    [Serializable]
    [ElementType("staff-movement")]
    public class StaffMovement : Movement
    {
        /// <summary>
        /// The staff member's information which is relevant to this movement.
        /// </summary>
        [FieldName("staff")]
        public Staff Staff {
            // Filled from the "staff" field on deserialization. Callers only read it.
            get;
            protected set;
        }

        /// <summary>
        /// Hides the base Path, so staff movements are read from their own history segment.
        /// </summary>
        internal static new string Path
        {
            get { return "history/movements/staff"; }
        }

    }
}
