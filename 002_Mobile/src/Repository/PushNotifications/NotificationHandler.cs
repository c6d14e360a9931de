/*
 * Handles each push notification on the main thread, only while an API connection exists, in a
 * fixed order: counter update, optional navigation to the alert detail page, then count reset.
 */
using Mobile.Base;
using Mobile.Base.PushNotifications;
using Mobile.Base.Views;
using Prism.Navigation;
using System;
using Xamarin.Forms;

namespace Mobile.Repository.PushNotifications
{
    /// <summary>
    /// Reacts to received push notifications: refreshes the urgent alert count, opens the alert the
    /// notification names (key "alertId") and resets the notification server's count.
    /// </summary>
    public class NotificationHandler
    {
        public const string AlertIdKey = "alertId";

        private readonly INavigationService navigationService;
        private readonly IAuthService authService;

        public NotificationHandler(INavigationService navigationService, IAuthService authService)
        {
            this.navigationService = navigationService;
            this.authService = authService;
            // The event is static, so every constructed instance handles every later notification.
            PushNotificationService.OnNotificationReceived += OnNotificationReceived;
        }

        private void OnNotificationReceived(object sender, PushNotificationReceivedEventArgs e)
        {
            // Without a connection nothing runs, not even the counter update or the count reset.
            if (authService.ApiConnection == null)
                return;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await AlertService.Instance.UpdateUrgentAlertCounter();
                // Navigates only when the data holds a non-null alertId and the topmost page's
                // type lacks DontInterruptWithAlertEventsAttribute; an alertId of 42 is passed on
                // as the string "42".
                if (e.NotificationData != null && e.NotificationData.TryGetValue(AlertIdKey, out var alertId) && alertId != null &&
                    !Attribute.IsDefined(PageUtility.Instance.GetTopmostPage().GetType(), typeof(DontInterruptWithAlertEventsAttribute)))
                {
                    var parameters = new NavigationParameters();
                    parameters.Add("alertId", alertId.ToString());
                    parameters.Add("templateProperties", AlertService.Instance.TemplateProperties);
                    await navigationService.NavigateAsync(nameof(AlertDetailPage), parameters);
                }
                // Runs after the counter update whether or not navigation happened.
                await PushNotificationService.Instance.ResetCount(false);
            });
        }
    }
}
