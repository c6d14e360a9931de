/*
 * Hosts the Forms app on Android, preparing settings-provider values and libraries before loading
 * App with its platform initializer and settings service.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Mobile.Base;
using Mobile.Base.Droid;
using Mobile.Locate.Core;
using Xamarin.Forms.Platform.Android;

namespace Mobile.Locate.Droid
{
    [Activity(Label = "Locate", Icon = "@drawable/icon", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set first because the settings URI below uses Authority.
            SettingsProvider.Authority = SettingsProvider.AUTHORITY;
            SettingsProvider.SettingMimeType = SettingsProvider.SETTING_MIME_TYPE;
            SettingsProvider.SettingsMimeType = SettingsProvider.SETTINGS_MIME_TYPE;

            var builder = new Android.Net.Uri.Builder();
            builder.Scheme("content").Authority(SettingsProvider.Authority).AppendPath("settings");
            SettingsProvider.SettingsUri = builder.Build();

            // Layout resources must be set before base.OnCreate is called.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            // Plugins and Forms are initialized before App is constructed and loaded.
            Rg.Plugins.Popup.Popup.Init(this);
            Acr.UserDialogs.UserDialogs.Init(this);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            var app = new App(new AndroidInitializer());

            app.Init(new SettingsService(this));

            LoadApplication(app);
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();

            // Notifies MessagingCenter subscribers of post-resume, using a throwaway sender.
            Xamarin.Forms.MessagingCenter.Send(new object(), "AndroidPostResume", EventArgs.Empty);
        }

        public override void OnBackPressed()
        {
            // Back is ignored on the root page, so the activity is not finished.
            if (PageUtility.Instance.CurrentPageIsRootPage())
                return;

            base.OnBackPressed();
        }

        /// <summary>
        /// Exported to Java as resetSettings for Java-side callers.
        /// </summary>
        [Java.Interop.Export("resetSettings")]
        public void ResetSettings()
        {
            Settings.ResetSettings();
        }
    }
}
