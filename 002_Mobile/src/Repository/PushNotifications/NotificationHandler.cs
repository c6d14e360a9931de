namespace Mobile.Repository.PushNotifications
{
}
