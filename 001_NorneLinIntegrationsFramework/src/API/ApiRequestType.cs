namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Enum for the http method that should be performed.
    /// </summary>
    public enum ApiRequestType
    {
        // ReSharper disable once InconsistentNaming
        Get,

        // ReSharper disable once InconsistentNaming
        Post,

        // ReSharper disable once InconsistentNaming
        Multi_Post,
    }
}
