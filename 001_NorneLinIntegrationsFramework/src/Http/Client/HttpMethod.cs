namespace NorneLin.Integrations.Framework.Http.Client
{
    using System.ComponentModel;

    /// <summary>
    /// Http method to perform on at URL.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Put resource.
        /// </summary>
        [Description("PUT")]
        // ReSharper disable once InconsistentNaming
        PUT,

        /// <summary>
        /// Post resource.
        /// </summary>
        [Description("POST")]
        // ReSharper disable once InconsistentNaming
        POST,

        /// <summary>
        /// Get resource.
        /// </summary>
        [Description("GET")]
        // ReSharper disable once InconsistentNaming
        GET,

        /// <summary>
        /// Delete resource.
        /// </summary>
        [Description("DELETE")]
        // ReSharper disable once InconsistentNaming
        DELETE
    }
}
