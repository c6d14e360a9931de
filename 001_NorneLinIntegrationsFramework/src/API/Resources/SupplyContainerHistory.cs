using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query a Supply's inside/outside container at specific times.
    /// </summary>
    [Serializable]
    [ElementType("supply-container-history")]
    public class SupplyContainerHistory : ContainerHistory
    {
        /// <summary>
        /// The supply to whom this history item pertains.
        /// </summary>
        [FieldName("entity")]
        public Supply Entity
        {
            // Set only by deserialization. The supply container history query filters on this
            // property.
            get;
            protected set;
        }

        internal static new string Path
        {
            // Hides the base Path, so supply container stays are read from their own history
            // segment.
            get { return "history/containers/supply"; }
        }

        /// <summary>
        /// The API Version to use to interact with this resource
        /// </summary>
        public override string GetApiVersion(System.Version bribeVexVersion)
        {
            // Always "internal", whatever version is passed.
            return "internal";
        }

        /// <summary>
        /// This constructor is here for Newtonsoft deserialization support.
        /// It should not be used by user code.
        /// </summary>
        protected SupplyContainerHistory() : base()
        {
            //no-op
        }
    }
}
