namespace NorneLin.Integrations.Framework
{
    /// <summary>
    /// A callback delegate to notify of settings changed.
    /// </summary>
    public delegate void Changed();
}
