using NorneLin.Integrations.Framework.API.Events;
using System;

namespace Mobile.Base
{

	/// <summary>
	/// This service interface supports receiving events with platform implementations.
	/// Platforms will check the settings and enable/disable integrations listeners.
	/// From the Mobile, it is seen an abstraction for BribeVex events & integrations
	/// </summary>
	public interface IEventQueueService
	{

		/// <summary>
		/// Event published when BribeVex platform sends an event to the device/mobile
		/// </summary>
		event EventHandler<BribevexEventArgs> BribevexEventReceived;

		/// <summary>
		/// This interface does not extend IDisposable, so a using statement will not accept it;
		/// callers must call Dispose themselves.
		/// </summary>
		void Dispose();

		/// <summary>
		/// This method handles/process the events received from the server.
		/// </summary>
		void HandleEvents(QueueDataEventArgs e);

		/// <summary>
		/// Start the background process to get the updates.
		/// </summary>
		void StartListening();

		/// <summary>
		/// Stop the background process to get the updates.
		/// </summary>
		void StopListening();
	}
}
