using Mobile.Base;
using Mobile.Base.PushNotifications;
using Plugin.FirebasePushNotification;
using Task = System.Threading.Tasks.Task;

namespace Mobile.Locate
{
    /// <summary>
    /// The app's one IAuthService (AuthService is abstract and meant to be extended); it keeps the
    /// shared ApiConnection and the signed-in staff member.
    /// </summary>
    public class LocateAuthService : AuthService
    {
        private readonly IEventQueueService eventQueueService;

        public LocateAuthService()
        {
            eventQueueService = new EventQueueService(this);
            eventQueueService.BribevexEventReceived += (sender, e) => AlertService.Instance?.HandleEvent(e.BribevexEvent);
        }

        /// <summary>
        /// After a sign-in that opens a session: listen to alert events, associate the push token and
        /// refresh the urgent count. A sign-in on the open session (PinPage after AuthPage) repeats none of it.
        /// </summary>
        public override async System.Threading.Tasks.Task<bool> SignIn(string serverUrl, string username, string password)
        {
            bool sessionOpen = ApiConnection != null;
            if (!await base.SignIn(serverUrl, username, password))
                return false;
            if (sessionOpen)
                return true;

            eventQueueService.StartListening();
            _ = PushNotificationService.Instance?.AssociateToken(CrossFirebasePushNotification.Current.Token);
            _ = AlertService.Instance?.UpdateUrgentAlertCounter();
            return true;
        }

        public override Task SignOut()
        {
            eventQueueService.StopListening();
            return base.SignOut();
        }
    }
}
