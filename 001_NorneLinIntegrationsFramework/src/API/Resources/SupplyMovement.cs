using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an BribeVex SupplyMovement resource, which allows one
    /// to get movement history for a Supply.
    /// </summary>
    [Serializable]
    [ElementType("supply-movement")]
    public class SupplyMovement : Movement
    {
        /// <summary>
        /// The supply information which is relevant to this movement.
        /// </summary>
        [FieldName("supply")]
        public Supply Supply
        {
            // Filled from "supply". GetMovementHistory filters on this property by name.
            get;
            protected set;
        }

        internal static new string Path
        {
            // Hides the base Path, so supply movements are read from their own history segment.
            get { return "history/movements/supply"; }
        }

    }
}
