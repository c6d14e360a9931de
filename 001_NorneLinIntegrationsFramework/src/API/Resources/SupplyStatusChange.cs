using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an BribeVex SupplyStatusChange resource, which allows one
    /// to get status change history for a Supply.
    /// </summary>
    [Serializable]
    [ElementType("supply-status-change")]
    public class SupplyStatusChange : StatusChange
    {
        /// <summary>
        ///  For Newtonsoft deserialization
        /// </summary>
        protected SupplyStatusChange() : base()
        {
            //no-op
        }

        /// <summary>
        /// The supply whose status has been changed.
        /// </summary>
        [FieldName("supply")]
        public Supply Supply
        {
            // GetStatusChangeHistory filters on this property's name. Only deserialization sets
            // it.
            get;
            protected set;
        }

        /// <summary>
        /// The supply's status after this status change has been applied.
        /// </summary>
        [FieldName("status")]
        public SupplyStatus Status
        {
            // The status after the change, typed as SupplyStatus.
            get;
            protected set;
        }

        internal static new string Path
        {
            // Hides the base Path, so supply status changes are read from their own history
            // segment.
            get { return "history/status-changes/supply"; }
        }

        internal static new string Version
        {
            // A static member that hides the base Version. Only code that names this type sees
            // "internal".
            get { return "internal"; }
        }

    }
}
