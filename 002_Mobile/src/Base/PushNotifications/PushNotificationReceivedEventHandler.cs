/*
 * Delegate signature for handlers receiving push notification data with its sender.
 */
namespace Mobile.Base.PushNotifications
{
	public delegate void PushNotificationReceivedEventHandler(object sender, PushNotificationReceivedEventArgs e);
}
