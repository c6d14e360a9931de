using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query a staff member's inside/outside container at specific times.
    /// </summary>
    [Serializable]
    [ElementType("staff-container-history")]
    public class StaffContainerHistory : ContainerHistory
    {
        /// <summary>
        /// The staff member to whom this history item pertains
        /// </summary>
        [FieldName("entity")]
        public Staff Entity
        {
            // Set only by deserialization, so callers cannot repoint a history entry at another
            // staff member.
            get;
            protected set;
        }

        /// <summary>
        /// Hides the base Path. It is the URL segment under the REST root where staff container
        /// history is read.
        /// </summary>
        internal static new string Path
        {
            get { return "history/containers/staff"; }
        }

        /// <summary>
        /// The API Version to use to interact with this resource
        /// </summary>
        public override string GetApiVersion(System.Version bribeVexVersion)
        {
            // Always "internal", whatever platform version is passed, so the server version never
            // moves this resource to a numbered API.
            return "internal";
        }

        /// <summary>
        /// This is only here to support Newtonsoft deserialization. Should not be used elsewhere.
        /// </summary>
        protected StaffContainerHistory() : base()
        {

        }
    }
}
