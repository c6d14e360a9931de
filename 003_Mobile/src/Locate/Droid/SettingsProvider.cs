/*
 * Declares the exported settings content provider, overriding the base authority and MIME
 * constants with app-specific ones, and registers an Android base URL pointing at packaged assets
 * for Forms dependency lookup.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Mobile.Base.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(Mobile.Locate.Droid.BaseUrl))]

namespace Mobile.Locate.Droid
{
    [ContentProvider(
         new string[] { SettingsProvider.AUTHORITY },
         Exported = true
     )]
    public class SettingsProvider : BaseSettingsProvider
    {
        // The new modifier hides the base constants; the attribute and MainActivity read these
        // values.
        public new const string AUTHORITY = "com.nornelin.Mobile.Locate.SettingsProvider";
        public new const string SETTINGS_MIME_TYPE = "vnd.android.cursor.dir/vnd.com.nornelin.Mobile.Locate.Settings";
        public new const string SETTING_MIME_TYPE = "vnd.android.cursor.item/vnd.com.nornelin.Mobile.Locate.Settings";

        protected override UriMatcher BuildUriMatcher()
        {
            var matcher = new UriMatcher(UriMatcher.NoMatch);
            matcher.AddURI(AUTHORITY, SETTINGS_PATH, GET_ALL_SETTINGS);
            // Any single path segment after settings/ maps to one setting.
            matcher.AddURI(AUTHORITY, "settings/*", GET_ONE_SETTING);
            return matcher;
        }
    }

    public class BaseUrl : ViewModels.IBaseUrl
    {
        public string Get() => "file:///android_asset/";
    }
}
