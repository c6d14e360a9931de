using NorneLin.Integrations.Framework.API;
using Newtonsoft.Json;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to queury the Supply list view filter history. This is currently an internal resource only.
    /// </summary>
    [Serializable]
    [ElementType("supply-list-view-filter-history")]
    public class SupplyListViewFilterHistory : ListViewFilterHistory
    {

        /// <summary>
        ///  For Newtonsoft deserialization
        /// </summary>
        protected SupplyListViewFilterHistory() : base()
        {
            //no-op
        }
    }
}
