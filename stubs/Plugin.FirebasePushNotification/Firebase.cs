// Stand-in for Plugin.FirebasePushNotification: the push token and incoming notifications, delivered by the device stand-in.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);

    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);

    public interface IFirebasePushNotification
    {
        string Token { get; }
        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        void ClearAllNotifications();
        void RegisterToken(string token);
        void ReceiveNotification(IDictionary<string, object> data);
    }

    public class FirebasePushNotification : IFirebasePushNotification
    {
        public string Token { get; private set; }
        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        public List<IDictionary<string, object>> Shown { get; } = new List<IDictionary<string, object>>();

        public void ClearAllNotifications() => Shown.Clear();

        public void RegisterToken(string token)
        {
            Token = token;
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(token));
        }

        public void ReceiveNotification(IDictionary<string, object> data)
        {
            Shown.Add(data);
            OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new FirebasePushNotification();
    }

    public static class FirebasePushNotificationManager
    {
        /// <summary>
        /// This stub's body is empty, while the plugin's Initialize sets up Firebase messaging and
        /// can reset the token; here Token stays null until RegisterToken is called.
        /// </summary>
        public static void Initialize(object context, bool resetToken) { }
    }
}
