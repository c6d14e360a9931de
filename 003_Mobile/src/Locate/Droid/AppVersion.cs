/*
 * Reports this app's version name and version code from its own package info, registered with
 * DependencyService so shared code can reach it through IAppVersion.
 */
using Android.App;
using Android.Content.PM;
using Mobile.Base;

[assembly: Xamarin.Forms.Dependency(typeof(Mobile.Locate.Droid.AppVersion))]

namespace Mobile.Locate.Droid
{
    public class AppVersion : IAppVersion
    {
        public string GetVersion()
        {
            var context = global::Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
        
        public int GetBuild()
        {
            var context = global::Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode;
        }
    }

}
