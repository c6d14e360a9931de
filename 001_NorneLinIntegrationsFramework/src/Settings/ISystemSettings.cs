namespace NorneLin.Integrations.Framework.Settings
{
    /// <summary>
    /// System Settings interfaces for default Integrations process settings.
    /// </summary>
    public interface ISystemSettings
    {
        /// <summary>
        /// Gets the Bribevex API base url.
        /// </summary>
        string BribeVexPlatformUrl { get; }

        /// <summary>
        /// Gets the Bribevex login.
        /// </summary>
        string BribeVexLogin { get; }

        /// <summary>
        /// Gets the Bribevex password.
        /// </summary>
        string BribeVexPassword { get; }

        /// <summary>
        /// Gets proxy server - DNS or IP.
        /// </summary>
        string ProxyServer { get; }

        /// <summary>
        /// Gets proxy port.
        /// </summary>
        int ProxyPort { get; }

        /// <summary>
        /// Gets session reset minute count.
        /// </summary>
        int BribeVexSessionResetMinutes { get; }        
    }
}
