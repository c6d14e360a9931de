namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Used to determine the direction of sorting for a API method property.
    /// </summary>
    public enum ApiSortDirections
    {
        /// <summary>
        /// Sort in ascending order.
        /// </summary>
        Ascending = 1,

        /// <summary>
        /// Sort in descending order.
        /// </summary>
        Descending = 2,

        /// <summary>
        /// Same as Ascending.
        /// </summary>
        ASC = 1,

        /// <summary>
        /// Same as Descending.
        /// </summary>
        DESC = 2
    }
}
