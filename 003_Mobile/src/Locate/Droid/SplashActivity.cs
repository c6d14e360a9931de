/*
 * Shows the splash theme as the launcher activity and starts MainActivity from a background task
 * each time it resumes.
 */
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Util;

namespace Mobile.Locate.Droid
{
    /// <summary>
    /// NoHistory drops the splash from the back stack once it is left, so Back from MainActivity
    /// does not return here.
    /// </summary>
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);

            Log.Debug(TAG, "SplashActivity.OnCreate");
        }

        protected override void OnResume()
        {
            base.OnResume();
            var task = new System.Threading.Tasks.Task(() =>
            {
                Startup();
            });

            task.Start();
        }

        void Startup()
        {
            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
    }
}
