namespace Mobile.Base
{
    /// <summary>
    /// Static access to stored settings; InitSettings must run before any property is used, as
    /// every property goes through SettingsService.
    /// </summary>
    public class BaseSettings
    {
        public static readonly SettingDefault BribeVexUsernameSetting = new SettingDefault("bribevex_username", "");
        public static readonly SettingDefault BribeVexPasswordSetting = new SettingDefault("bribevex_password", "");
        /// <summary>
        /// Default holds only the scheme so the user types just the host.
        /// </summary>
        public static readonly SettingDefault BribeVexServerUrlSetting = new SettingDefault("bribevex_server_url", "https://");
        public static readonly SettingDefault NotificationServerUrlSetting = new SettingDefault("notification_server_url", "http://");
        public static readonly SettingDefault NotificationServerPortSetting = new SettingDefault("notification_server_port", "9999");

        protected BaseSettings()
        {
        }

        /// <summary>
        ///  Resets all settings in this class back to their default.
        /// </summary>
        public static void ResetSettings()
        {
            // Writes each default back through its setter so the stored values are replaced, not
            // just hidden by the getters.
            BribeVexServerUrl = BribeVexServerUrlSetting.DefaultValue;
            BribeVexUsername = BribeVexUsernameSetting.DefaultValue;
            BribeVexPassword = BribeVexPasswordSetting.DefaultValue;
            NotificationServerUrl = NotificationServerUrlSetting.DefaultValue;
            NotificationServerPort = NotificationServerPortSetting.DefaultValue;
        }

        #region REGION - Application Settings

        /// <summary>
        /// Get or set the bribeVex server url that will be used when logging on.
        /// </summary>
        public static string BribeVexServerUrl
        {
            get
            {
                var setting = SettingsService.GetValue(BribeVexServerUrlSetting.Key);

                // An empty stored value reads as the default, so storing an empty string behaves
                // like resetting it; for the username and password the default is empty anyway.
                if (!string.IsNullOrEmpty(setting))
                    return setting;

                return BribeVexServerUrlSetting.DefaultValue;
            }
            set => SettingsService.SetValue(BribeVexServerUrlSetting.Key, value);
        }

        /// <summary>
        /// Get or set the bribeVex username that will be used when logging on.
        /// </summary>
        public static string BribeVexUsername
        {
            get
            {
                var setting = SettingsService.GetValue(BribeVexUsernameSetting.Key);

                if (!string.IsNullOrEmpty(setting))
                    return setting;

                return BribeVexUsernameSetting.DefaultValue;
            }
            set => SettingsService.SetValue(BribeVexUsernameSetting.Key, value);
        }

        /// <summary>
        /// Get or set the bribeVex password that will be used when logging on.
        /// </summary>
        public static string BribeVexPassword
        {
            get
            {
                var setting = SettingsService.GetValue(BribeVexPasswordSetting.Key);

                if (!string.IsNullOrEmpty(setting))
                    return setting;

                return BribeVexPasswordSetting.DefaultValue;
            }
            set => SettingsService.SetValue(BribeVexPasswordSetting.Key, value);
        }

        /// <summary>
        /// Get or set the bribeVex notification server url that will be used when connecting.
        /// </summary>
        public static string NotificationServerUrl
        {
            get
            {
                var setting = SettingsService.GetValue(NotificationServerUrlSetting.Key);

                if (!string.IsNullOrEmpty(setting))
                    return setting;

                return NotificationServerUrlSetting.DefaultValue;
            }
            set => SettingsService.SetValue(NotificationServerUrlSetting.Key, value);
        }

        /// <summary>
        /// Get or set the bribeVex notification server port that will be used when connecting.
        /// </summary>
        public static string NotificationServerPort
        {
            get
            {
                var setting = SettingsService.GetValue(NotificationServerPortSetting.Key);

                if (!string.IsNullOrEmpty(setting))
                    return setting;

                return NotificationServerPortSetting.DefaultValue;
            }
            set => SettingsService.SetValue(NotificationServerPortSetting.Key, value);
        }

        /// <summary>
        /// Platform specific code to store settings in the proper structure.
        /// </summary>
        public static ISettingsService SettingsService { get; private set; }

        /// <summary>
        /// The platform specific implementation of ISettingService is declared in each platform project.
        /// This method is called in each platform project to store a reference to the implmentation in the common project.
        /// </summary>
        /// <param name="settingsImpl">ISettingService items created by each platform project.</param>
        public static void InitSettings(ISettingsService settingsImpl)
        {
            SettingsService = settingsImpl;
        }

        #endregion
    }
}
