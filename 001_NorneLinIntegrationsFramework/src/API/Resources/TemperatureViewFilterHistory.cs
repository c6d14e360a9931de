
/*
 * Maps the element name "temperature-view-filter-history" to a resource that adds nothing to
 * ListViewFilterHistory.
 */
namespace NorneLin.Integrations.Framework.API.Resources
{
    [ElementType("temperature-view-filter-history")]
    [System.Serializable]
    public class TemperatureViewFilterHistory : ListViewFilterHistory
    {
        #region Constructor

        /// <summary>
        /// Protected, so code outside this class and its subclasses cannot construct it with new.
        /// </summary>
        protected TemperatureViewFilterHistory() { }

        #endregion
    }
}
