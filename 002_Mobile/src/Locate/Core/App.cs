using Mobile.Base;
using Mobile.Base.PushNotifications;
using Mobile.Base.Views;
using Mobile.Locate.Views;
using Mobile.Repository.PushNotifications;
using Plugin.FirebasePushNotification;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Mobile.Locate.Core
{
    /// <summary>
    /// The Locate application. Prism runs RegisterTypes and OnInitialized inside the constructor,
    /// before the platform calls Init with its settings service.
    /// </summary>
    public class App : PrismApplication, IBribeVexMobileApp
    {
        /// <summary>
        /// Identifies this app to the push-notification server (app-id).
        /// </summary>
        public const string AppId = "locate";

        public string BribeVexAppId => AppId;

        private NotificationHandler notificationHandler;

        public App(IPlatformInitializer initializer) : base(initializer)
        {
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<AuthPage>();
            containerRegistry.RegisterForNavigation<BackgroundPage>();
            containerRegistry.RegisterForNavigation<LicensePage>();
            containerRegistry.RegisterForNavigation<AlertDetailPage>();
            containerRegistry.RegisterForNavigation<HostPage>();
            containerRegistry.RegisterForNavigation<PinPage>();
            containerRegistry.RegisterForNavigation<ListPage>();
            containerRegistry.RegisterForNavigation<MapPage>();
            containerRegistry.RegisterForNavigation<FilterMenuPage>();
            containerRegistry.RegisterForNavigation<OptionsMenuPage>();
            containerRegistry.RegisterForNavigation<SettingsPage>();
            containerRegistry.RegisterForNavigation<LocationFilterPage>();
            containerRegistry.RegisterForNavigation<TypeFilterPage>();
            containerRegistry.RegisterForNavigation<StatusFilterPage>();
            containerRegistry.RegisterForNavigation<BatteryStateFilterPage>();
            containerRegistry.RegisterForNavigation<FavoriteSearchesPage>();
            containerRegistry.RegisterForNavigation<RecentSearchesPage>();
            containerRegistry.RegisterForNavigation<AddFavoritePage>();
            containerRegistry.RegisterForNavigation<EntityDetailPage>();

            containerRegistry.RegisterSingleton<IAuthService, LocateAuthService>();
            containerRegistry.Register<IMapService, MapService>();
            containerRegistry.RegisterSingleton<IBinaryDataService, BinaryDataService>();
            containerRegistry.RegisterSingleton<AlertService>();
        }

        protected override void OnInitialized()
        {
            // The theme must be in place before any page is built (StaticResource lookups).
            Resources.MergedDictionaries.Add(new LightTheme());

            DependencyService.RegisterSingleton<IBribeVexMobileApp>(this);
            var authService = Container.Resolve<IAuthService>();
            BinaryDataService.Instance = Container.Resolve<IBinaryDataService>();
            AlertService.Instance = Container.Resolve<AlertService>();
            AlertService.Instance.TemplateProperties = TemplateProperties.Instance;
            PushNotificationService.Instance = new PushNotificationService(BribeVexAppId, authService);
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, e) => PushNotificationService.Instance.AssociateToken(e.Token);
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, e) => PushNotificationService.Instance.NotificationReceived(new Dictionary<string, object>(e.Data));
            notificationHandler = Container.Resolve<NotificationHandler>();
            // MapService reports load failures by message; show them on the current page.
            MessagingCenter.Subscribe<MapService, (string, string, string)>(this, "DisplayAlert", (sender, alert) =>
                Device.BeginInvokeOnMainThread(async () => await PageUtility.Instance.GetTopmostPage().DisplayAlert(alert.Item1, alert.Item2, alert.Item3)));

            // Settings are not there yet, so show the logo page until Init.
            NavigationService.NavigateAsync("app:///BackgroundPage");
        }

        /// <summary>
        /// Called by the platform once its settings service exists; HostPage's view model routes on
        /// to AuthPage or PinPage from the stored settings.
        /// </summary>
        public void Init(ISettingsService settingsService)
        {
            BaseSettings.InitSettings(settingsService);
            NavigationService.NavigateAsync("app:///HostPage");
        }
    }
}
