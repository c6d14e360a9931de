namespace NorneLin.Integrations.Framework.Utils
{
    /// <summary>
    /// A callback delegate to notify of a data message coming in on a client.
    /// </summary>
    /// <param name="client">The client receiving the data message</param>
    /// <param name="data">The data received</param>

    public delegate void Data(ITcpClient client, byte[] data);
}
