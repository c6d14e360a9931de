using System;
using System.Threading.Tasks;
using Mobile.Base;
using Mobile.Base.ViewModels;
using Prism;
using Prism.Commands;
using Prism.Navigation;
using NorneLin.Integrations.Framework;
using System.Net.NetworkInformation;
using Xamarin.Forms;
using Mobile.Locate.Views;
using Mobile.Base.Views;

namespace Mobile.Locate.ViewModels {
    public class SettingsPageViewModel : BaseViewModel
    {
        private bool isUserSignedIn = false;
        private readonly INavigationService _navigationService;
        private readonly SearchService searchService;

        public DelegateCommand EditHostCommand { get; set; }
        public DelegateCommand ChangePinCommand { get; set; }
        public DelegateCommand ActionCommand { get; set; }
        public DelegateCommand LicensesTappedCommand { get; set; }

        /// <summary>
        /// Resolved through the Xamarin.Forms DependencyService on every read, so each platform
        /// supplies its own IAppVersion implementation.
        /// </summary>
        public string AppVersion => DependencyService.Get<IAppVersion>().GetVersion();
        public string BribeVexServerUrl => BaseSettings.BribeVexServerUrl;
        public string ActionName => "CLOSE";

        public bool IsUserSignedIn
        {
            get { return isUserSignedIn; }
            set { SetProperty(ref isUserSignedIn, value); }
        }

        /// <summary>
        /// True when the settings service reports the server URL setting as managed. EditHostAsync
        /// then does nothing, so the host cannot be changed from this page.
        /// </summary>
        public bool UsingManagedServerConfiguration => BaseSettings.SettingsService.IsManagedSetting(BaseSettings.BribeVexServerUrlSetting.Key);

        /// <summary>
        /// Input required: None
        /// </summary>
        public SettingsPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            searchService = new SearchService();
            // Signed-in state is decided once, at construction, from whether a username is stored;
            // nothing in this class updates it later.
            IsUserSignedIn = !string.IsNullOrEmpty(BaseSettings.BribeVexUsername);

            ActionCommand = new DelegateCommand(async () => await AllowOneAction(CloseAsync));
            ChangePinCommand = new DelegateCommand(async () => await AllowOneAction(ChangePinAsync));
            EditHostCommand = new DelegateCommand(async () => await AllowOneAction(EditHostAsync));
            LicensesTappedCommand = new DelegateCommand(async () => await AllowOneAction(NavigateToLicensePageAsync));
        }

        private async Task EditHostAsync()
        {
            if (!UsingManagedServerConfiguration)
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("EditHostPressed");

                NavigationParameters navigationParams = new NavigationParameters();
                navigationParams.Add("changeSettings", true);
                await _navigationService.NavigateAsync($"app:///{nameof(HostPage)}", navigationParams);
            }
        }

        private async Task ChangePinAsync()
        {
            // Proceeds only if the user answers Yes; No leaves the page as it is and tracks no
            // event.
            bool response = await Application.Current?.MainPage?.DisplayAlert("Reset PIN", "This will require you to enter your current PIN. Would you like to continue?", "Yes", "No");

            if (response)
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("ChangePinPressed");

                // The loading indicator is turned on before the absolute navigation to the PIN
                // page and turned off only after that navigation task completes.
                TemplateProperties.Instance.ShowLoading = true;

                NavigationParameters navigationParams = new NavigationParameters();
                navigationParams.Add("changeRequested", true);
                await _navigationService.NavigateAsync($"app:///{nameof(PinPage)}", navigationParams);

                TemplateProperties.Instance.ShowLoading = false;
            }
        }

        private async Task CloseAsync()
        {
            await _navigationService.GoBackAsync();
        }

        private async Task NavigateToLicensePageAsync()
        {
            await _navigationService.NavigateAsync(nameof(LicensePage));
        }
    }
}
