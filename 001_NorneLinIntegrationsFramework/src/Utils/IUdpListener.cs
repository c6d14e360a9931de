using System;

namespace NorneLin.Integrations.Framework.Utils
{
    /// <summary>
    /// Simple interface for a callback on message received from the udp client.
    /// </summary>
    public delegate void MessageReceivedCallback(byte[] data);

    /// <summary>
    /// Interface for the udp listener
    /// </summary>
    public interface IUdpListener : IDisposable
    {
        /// <summary>
        /// Event that is fired when a new message is received.
        /// </summary>
        event MessageReceivedCallback OnMessageReceived;

        /// <summary>
        /// Starts the listener and starts listening for datagram messages.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the listener and mark the client and cancellation token for garbage collections.
        /// </summary>
        void Stop();
    }
}
