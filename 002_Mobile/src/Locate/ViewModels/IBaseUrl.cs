namespace Mobile.Locate.ViewModels
{
    /// <summary>
    /// Base URL of the platform's local web assets (map.html); the platform project implements it.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }
}
