namespace NorneLin.Integrations.Framework.Utils
{
    /// <summary>
    /// A TPC client interface
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// Connect to the server
        /// </summary>
        void Connect();

        /// <summary>
        /// Asynchronously sends data to the server
        /// </summary>
        /// <param name="data">The data to send to the server</param>
        void SendData(byte[] data);

        /// <summary>
        /// Event fired when the client is disconnected from the server
        /// </summary>
        event Changed Disconnected;

        /// <summary>
        /// Closes the underlying stream and tcp client connection
        /// </summary>
        void Close();
    }

    /// <summary>
    /// Callback to notify of new client connects
    /// </summary>
    /// <param name="client">The instance of the new client that connected</param>
    public delegate void NewClient(ITcpClient client);

    /// <summary>
    /// A TcpClient Interface
    /// </summary>
    public interface ITcpClient : IClient
    {
        /// <summary>
        /// Is this client connection alive?
        /// </summary>
        bool Alive { get; }

        /// <summary>
        /// Start async reading off the underlying stream for messages
        /// </summary>
        void StartReading();

        /// <summary>
        /// Event fires when data is available
        /// </summary>
        event Data DataAvailable;
    }
}
