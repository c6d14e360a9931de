using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A class representing a status change in BribeVex. So far, BribeVex uses these for Staff and Supplies.
    /// </summary>
    [Serializable]
    public abstract class StatusChange : Resource
    {
        /// <summary>
        /// The datetime the StatusChange entered the BribeVex system.
        /// </summary>
        [FieldName("entered")]
        public ApiDateTime EnteredDateTime
        {
            // Stamp for when the change took effect. Only deserialization sets it.
            get;
            protected set;

        }

        /// <summary>
        /// The datetime the status change exited the BribeVex system.
        /// </summary>
        [FieldName("exited")]
        public ApiDateTime ExitedDateTime
        {
            // Stamp for when the change ended. Only deserialization sets it.
            get;
            protected set;
        }

    }
}
