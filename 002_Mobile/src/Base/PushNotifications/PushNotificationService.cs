using NorneLin.Integrations.Framework.Http.Client;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Mobile.Base.PushNotifications
{
    public class PushNotificationService
    {
        /// <summary>
        /// Has no initializer, so it stays null until some caller assigns it.
        /// </summary>
        public static PushNotificationService Instance { get; set; }
        /// <summary>
        /// Holds the last non-empty token given to AssociateToken.
        /// </summary>
        public string DeviceToken { get; private set; }
        public string AppId { get; private set; }

        private IAuthService AuthService { get; set; }

        public PushNotificationService(string appId, IAuthService authService)
        {
            AppId = appId;
            AuthService = authService;
        }

        /// <summary>
        /// The event is static, so every subscriber receives notifications raised through any
        /// instance. With no subscribers, nothing happens.
        /// </summary>
        public void NotificationReceived(Dictionary<string, object> notificationData)
        {
            // Create Event Args to notify listening instances of received notification
            var eventArgs = new PushNotificationReceivedEventArgs(notificationData);
            OnNotificationReceived?.Invoke(this, eventArgs);
        }

        public async Task AssociateToken(string token, bool showConnectionErrors = true)
        {
            // An empty token is ignored, and the previously stored DeviceToken stays in place.
            if (string.IsNullOrEmpty(token)) return;

            // The token is stored before the server checks, so a later call can still use it even
            // when no staff member is signed in or no server is configured yet.
            DeviceToken = token;

            if (AuthService.CurrentStaff?.Id == null 
                || string.IsNullOrEmpty(BaseSettings.NotificationServerUrl) 
                || BaseSettings.NotificationServerUrl?.ToLower() == "http://")
            {
                return;
            }

            using (var httpClient = new HttpTaskClient())
            {
                httpClient.SetOptions(null, null, 0, 10000);
                // The form body looks like app-id=A&platform=Android&token=T&staff-id=S.
                var postData = $"app-id={AppId}&platform={Xamarin.Forms.Device.RuntimePlatform}&token={DeviceToken}&staff-id={AuthService.CurrentStaff.Id}";
                var response = await httpClient.Post(BaseSettings.NotificationServerUrl + ":" + BaseSettings.NotificationServerPort + "/push-notifications/associate-token", postData, 0, "application/x-www-form-urlencoded");

                // On failure only an alert is shown, and DeviceToken stays set.
                if (response.HttpCode != HttpStatusCode.OK)
                {
                    if (showConnectionErrors)
                        ShowNotificationConnectionError(response);
                }
            }
        }

        public async Task DisassociateToken(bool showConnectionErrors = true) 
        {
            // A signed-in staff member is not required here, since only the token is sent.
            if (string.IsNullOrEmpty(DeviceToken) 
                || string.IsNullOrEmpty(BaseSettings.NotificationServerUrl) 
                || BaseSettings.NotificationServerUrl?.ToLower() == "http://")
            {
                return;
            }

            using (var httpClient = new HttpTaskClient())
            {
                httpClient.SetOptions(null, null, 0, 10000);
                var postData = $"token={DeviceToken}";
                // DeviceToken is not cleared afterwards, even on success.
                var response = await httpClient.Post(BaseSettings.NotificationServerUrl + ":" + BaseSettings.NotificationServerPort + "/push-notifications/disassociate-token", postData, 0, "application/x-www-form-urlencoded");

                if (response.HttpCode != HttpStatusCode.OK)
                {
                    if (showConnectionErrors)
                        ShowNotificationConnectionError(response);
                }
            }
        }

        public async Task ResetCount(bool showConnectionErrors = true)
        {
            if (string.IsNullOrEmpty(DeviceToken)  
                || AuthService.CurrentStaff?.Id == null 
                || string.IsNullOrEmpty(BaseSettings.NotificationServerUrl) 
                || BaseSettings.NotificationServerUrl?.ToLower() == "http://")
            {
                return;
            }

            //Clear App Notification Center For Anyway 
            CrossFirebasePushNotification.Current.ClearAllNotifications();

            using (var httpClient = new HttpTaskClient())
            {
                httpClient.SetOptions(null, null, 0, 10000);
                // The reset is keyed by app id and staff id, not by the device token.
                var postData = $"app-id={AppId}&staff-id={AuthService.CurrentStaff.Id}";
                var response = await httpClient.Post(BaseSettings.NotificationServerUrl + ":" + BaseSettings.NotificationServerPort + "/push-notifications/notification-reset", postData, 0, "application/x-www-form-urlencoded");

                if (response.HttpCode != HttpStatusCode.OK)
                {
                    if (showConnectionErrors)
                        ShowNotificationConnectionError(response);
                }
            }
        }

        /// <summary>
        /// Checks the URL and port passed in rather than BaseSettings. It returns true only for an
        /// OK response with content, and false when any exception is thrown.
        /// </summary>
        public async Task<bool> IsSiteUp(string notificationServerUrl, string notificationServerPort)
        {
            if (string.IsNullOrEmpty(notificationServerUrl) 
                || notificationServerUrl?.ToLower() == "http://")
            {
                return false;
            }
            using (var httpClient = new HttpTaskClient())
            {
                httpClient.SetOptions(null, null, 0, 10000);
                try
                {
                    var responseRunning = await httpClient.Get(notificationServerUrl + ":" + notificationServerPort + "/push-notifications/running");
                    if(responseRunning.HttpCode == HttpStatusCode.OK && responseRunning.Content != null)
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public static event PushNotificationReceivedEventHandler OnNotificationReceived;

        private void ShowNotificationConnectionError(HttpClientResponse response)
        {
            // DisplayAlert runs through the main-thread dispatcher. The caller does not wait for
            // the alert, so the calling method returns before the alert is dismissed.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", 
                    $"Cannot connect to Notification server. HttpCode: {response.HttpCode}",
                    "OK");
            });
        }
    }

    /// <summary>
    /// An event class that notifies subscribed instances that a 
    /// push notification has been received.
    /// </summary>
    public class PushNotificationReceivedEventArgs : EventArgs
    {
        public Dictionary<string, object> NotificationData { get; private set; }

        public PushNotificationReceivedEventArgs(Dictionary<string, object> notificationData)
        {
            NotificationData = notificationData;
        }
    }
}
