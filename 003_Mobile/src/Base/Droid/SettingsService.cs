/*
 * Shares settings among installed apps that publish a matching settings provider and are signed
 * like this app. The constructor collects their content URIs and then checks this app's own
 * first_run flag. On the first run it pulls every other provider's rows into its own provider and
 * clears the flag; otherwise it pushes its own rows out to all collected providers. Reads prefer
 * managed app restrictions and otherwise query this app's provider on the UI thread. Writes other
 * than the flag go to every collected provider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Util;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Mobile.Base.Droid
{
    public class SettingsService : ISettingsService
    {
        const string LogTag = "com.nornelin";
        const string FirstRunKey = "first_run";

        /// <summary>
        /// Gathered once in the constructor, so apps installed later are not seen by this instance.
        /// </summary>
        readonly List<Android.Net.Uri> SettingsUris;
        readonly Activity CurrentContext;

        public SettingsService(Activity activity)
        {
            CurrentContext = activity;
            SettingsUris = GetInstalledApps();

            // On a fresh database, seeded with 'true', this triggers a pull; the flag is set to
            // 'false' only after the pull completes.
            if (GetValue(FirstRunKey) == "true")
            {
                PullSettings();
                SetValue(FirstRunKey, "false");
                return;
            }

            PushSettings();
        }

        public bool IsManagedSetting(string key)
        {
            var restrictionsManager = (RestrictionsManager)CurrentContext.GetSystemService(Context.RestrictionsService);
            return restrictionsManager.ApplicationRestrictions.ContainsKey(key);
        }

        public string GetValue(string key)
        {
            var restrictionsManager = (RestrictionsManager)CurrentContext.GetSystemService(Context.RestrictionsService);
            var restrictions = restrictionsManager.ApplicationRestrictions;

            // A key present in the application restrictions is returned from there without
            // touching any provider.
            if (restrictions.ContainsKey(key))
            {
                return restrictions.GetString(key);
            }

            // The caller blocks until the UI thread runs the lookup; when called from the UI
            // thread, RunOnUiThread runs the action at once, so the result is already set when
            // Result is read.
            var tcs = new TaskCompletionSource<string>();
            CurrentContext.RunOnUiThread(() =>
            {
                var value = GetValue(key, BaseSettingsProvider.SettingsUri);
                tcs.SetResult(value);
            });

            return tcs.Task.Result;
        }

        public void SetValue(string key, string value)
        {
            // first_run belongs to each app, so it is written only to this app's provider; every
            // other key is copied to each collected provider, including this app's own if it was
            // found.
            if (key == FirstRunKey)
            {
                SetValue(key, value, BaseSettingsProvider.SettingsUri);
                return;
            }

            foreach (var settingsUri in SettingsUris)
            {
                SetValue(key, value, settingsUri);
            }
        }

        private string GetValue(string key, Android.Net.Uri contentProviderUri)
        {
            string[] projection = new string[] { "name", "value" };
            // Appending the key gives a single-setting URI, e.g. .../settings with first_run
            // becomes .../settings/first_run, which the provider answers from its last segment.
            var settingUri = Android.Net.Uri.WithAppendedPath(contentProviderUri, key.ToString());

            try
            {
                var loader = new CursorLoader(CurrentContext, settingUri, projection, null, null, null);
                var cursor = (ICursor)loader.LoadInBackground();
                // The result is an empty string when no row matches or after a SecurityException,
                // and null after any other exception; the constructor's comparison with "true"
                // fails in all three cases.
                string value = "";

                if (cursor.MoveToFirst())
                {
                    value = cursor.GetString(1);
                }

                cursor.Close();
                return value;
            }
            catch (Java.Lang.SecurityException ex)
            {
                Log.Warn(LogTag, "Error retrieving settings from URI {0}. That application probably has not registered a Content Provider that is used to share settings between apps. The error was: {1}", contentProviderUri, ex.Message);
                Crashes.TrackError(ex);
                return "";
            }
            catch (Exception ex)
            {
                Log.Warn(LogTag, "Error retrieving settings from URI {0}. The error was: {1}", contentProviderUri, ex.Message);
                Crashes.TrackError(ex);
                return null;
            }
        }

        private ICursor GetValues(Android.Net.Uri contentProviderUri)
        {
            string[] projection = new string[] { "name", "value" };

            try
            {
                var loader = new CursorLoader(CurrentContext, contentProviderUri, projection, null, null, null);
                ICursor cursor = null;
                int attempts = 0;

                // Loads repeat while no cursor comes back. The counter is checked, then
                // incremented, so loads run with attempts 0 through 4, five in all; the sixth
                // check logs LoadSettingsFailed and returns null.
                do
                {
                    if (attempts++ > 4)
                    {
                        Analytics.TrackEvent("LoadSettingsFailed");
                        break;
                    }

                    Log.Info(LogTag, string.Format("Getting settings for provider {0}", contentProviderUri));
                    cursor = (ICursor)loader.LoadInBackground();
                }
                while (cursor == null);

                return cursor;
            }
            catch (Java.Lang.SecurityException ex)
            {
                Log.Warn(LogTag, "Error retrieving settings from URI {0}. That application probably has not registered a Content Provider that is used to share settings between apps. The error was: {1}", contentProviderUri, ex.Message);
                Crashes.TrackError(ex);
                return null;
            }
            catch (Exception ex)
            {
                Log.Warn(LogTag, "Error retrieving settings from URI {0}. The error was: {1}", contentProviderUri, ex.Message);
                Crashes.TrackError(ex);
                return null;
            }
        }

        private void SetValue(string key, string value, Android.Net.Uri contentProviderUri)
        {
            var values = new ContentValues();
            values.Put("name", key);
            values.Put("value", value);

            try
            {
                // Only a SecurityException is caught here; any other exception from the insert
                // propagates.
                CurrentContext.ContentResolver.Insert(contentProviderUri, values);
            }
            catch (Java.Lang.SecurityException ex)
            {
                Log.Warn(LogTag, "Error saving setting to URI {0}. That application probably has not registered a Content Provider that is used to share settings between apps. The error was: {1}", contentProviderUri, ex.Message);
                Crashes.TrackError(ex);
            }
        }

        private List<Android.Net.Uri> GetInstalledApps()
        {
            var settingsUris = new List<Android.Net.Uri>();

            foreach (PackageInfo package in CurrentContext.PackageManager.GetInstalledPackages(PackageInfoFlags.Providers))
            {
                var providers = package.Providers;
                if (providers != null)
                {
                    foreach (ProviderInfo provider in providers)
                    {
                        if (provider.Authority != null && provider.Authority.StartsWith("com.nornelin.") && provider.Authority.Contains("SettingsProvider")
                            && CurrentContext.PackageManager.CheckSignatures(CurrentContext.PackageName, package.PackageName) == SignatureResult.Match)
                        {
                            settingsUris.Add(Android.Net.Uri.Parse("content://" + provider.Authority + "/settings"));
                        }
                    }
                }
            }

            return settingsUris;
        }

        private void PullSettings()
        {
            var settings = new Dictionary<string, string>();

            foreach (var settingsUri in SettingsUris)
            {
                // Pulling from this app's own provider would only copy its rows onto itself.
                if (settingsUri.Authority != BaseSettingsProvider.SettingsUri.Authority)
                {
                    var cursor = GetValues(settingsUri);
                    if (cursor != null)
                    {
                        cursor.MoveToFirst();
                        while (!cursor.IsAfterLast)
                        {
                            string name = cursor.GetString(0);
                            string value = cursor.GetString(1);
                            // Rows are merged by name, so when several apps hold the same setting,
                            // the provider read last wins.
                            settings[name] = value;
                            cursor.MoveToNext();
                        }
                        cursor.Close();
                    }
                }
            }

            foreach (var setting in settings)
            {
                // first_run is never copied, so another app's 'false' cannot overwrite this app's
                // flag before the constructor sets it.
                if (setting.Key != FirstRunKey)
                {
                    SetValue(setting.Key, setting.Value, BaseSettingsProvider.SettingsUri);
                }
            }
        }

        private void PushSettings()
        {
            var cursor = GetValues(BaseSettingsProvider.SettingsUri);
            if (cursor != null)
            {
                cursor.MoveToFirst();
                while (!cursor.IsAfterLast)
                {
                    string name = cursor.GetString(0);
                    string value = cursor.GetString(1);
                    // The public SetValue fans each row out to every collected provider; first_run
                    // goes back only to this app's provider.
                    SetValue(name, value);
                    cursor.MoveToNext();
                }
                cursor.Close();
            }
        }
    }
}
