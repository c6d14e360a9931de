// Stand-in for Acr.UserDialogs: the platform hook-up call, which needs nothing here.
namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static void Init(object activity) { }
    }
}
