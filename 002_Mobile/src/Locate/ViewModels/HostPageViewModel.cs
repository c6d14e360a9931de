using Mobile.Base;
using static Mobile.Base.BaseSettings;
using Mobile.Base.ViewModels;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Locate.ViewModels
{
    public class HostPageViewModel : BaseViewModel
    {
        string bribevexServerUrl;
        public string BribeVexServerUrl { get => bribevexServerUrl;
            set => SetProperty(ref bribevexServerUrl, value);
        }

        /// <summary>
        /// True when SettingsService reports the URL setting as managed, read by its key.
        /// </summary>
        public bool UsingManagedConfiguration
        {
            get => SettingsService.IsManagedSetting(BribeVexServerUrlSetting.Key);
        }

        readonly INavigationService _navigationService;
        /// <summary>
        /// Each get builds a new command instance; the save itself runs through AllowOneAction.
        /// </summary>
        public DelegateCommand NavigationCommand
        {
            get => new DelegateCommand(async () => {
                await AllowOneAction(SaveHostPressed);
            });
        }

        public HostPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            BribeVexServerUrl = BaseSettings.BribeVexServerUrl;
            
            bool serverValidated = false;

            bool changeSettings = false;
            // A missing key leaves changeSettings false, so the automatic check and redirect below
            // still run.
            parameters.TryGetValue("changeSettings", out changeSettings);

            if (!changeSettings && BribeVexServerUrl != "https://")
            {
                serverValidated = await ValidateServerConnectivity();
            }

            // On a failed or skipped check the page stays open for editing.
            if (serverValidated)
            {
                // Only an empty string counts as a missing credential here.
                if (BaseSettings.BribeVexUsername == "" || BaseSettings.BribeVexPassword == "")
                {
                    var navParam = new NavigationParameters();
                    navParam.Add("templateProperties", TemplateProperties.Instance);
                    await _navigationService.NavigateAsync("app:///AuthPage", navParam);
                }
                else
                {
                    await _navigationService.NavigateAsync("app:///PinPage");
                }
            }
        }

        async Task SaveHostPressed()
        {
            TemplateProperties.Instance.ShowLoading = true;
            bool areHostSettingsValid = await ValidateHostSettings();
            if (areHostSettingsValid)
            {
                await SaveHostSettings();
            }

            TemplateProperties.Instance.ShowLoading = false;
        }

        private async Task<bool> ValidateHostSettings()
        {
            if (BribeVexServerUrl == null || (!BribeVexServerUrl.ToLower().StartsWith("http://") && !BribeVexServerUrl.ToLower().StartsWith("https://")))
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "LBI server URL must start with http:// or https://", "OK");
                return false;
            }
            else if (BribeVexServerUrl?.ToLower() == "http://" || BribeVexServerUrl?.ToLower() == "https://")
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "You must enter a valid BribeVex server URL", "OK");
                return false;
            }

            return true;
        }

        private async Task<bool> ValidateServerConnectivity()
        {
            if (!await NorneLin.Integrations.Framework.API.ApiConnection.IsSiteUp(BribeVexServerUrl))
            {
                await Task.Delay(2);
                // The alert needs a main page; false is returned whether or not it was shown.
                if (Application.Current.MainPage != null)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Cannot connect to Dorveren LBI server.", "OK");
                }
                return false;
            }
            return true;

        }

        private async Task SaveHostSettings()
        {
            BribeVexServerUrl = BribeVexServerUrl.TrimEnd('/');
            if (BaseSettings.BribeVexServerUrl.ToLower() != "https://" && BribeVexServerUrl?.ToLower() != BaseSettings.BribeVexServerUrl?.ToLower())
            {
                bool answer = await Application.Current.MainPage.DisplayAlert("Alert", "Changing server settings will sign you out of the app. Are you sure you would like to sign out?", "OK", "Cancel");
                if (answer)
                {
                    // Signs out before the new URL is stored, so the sign-out runs while the old
                    // URL is still saved.
                    await AuthService.SignOut();
                    BaseSettings.BribeVexServerUrl = BribeVexServerUrl;
                    ClearDataCaches();
                    if(await ValidateServerConnectivity())
                    {
                        await Navigate();
                    }
                }
            }
            else
            {
                BaseSettings.BribeVexServerUrl = BribeVexServerUrl;
                ClearDataCaches();
                if (await ValidateServerConnectivity())
                {
                    await Navigate();
                }
            }
        }

        /// <summary>
        /// Same routing as OnNavigatedTo, passing TemplateProperties.Instance to AuthPage.
        /// </summary>
        private async Task Navigate()
        {
            if (BaseSettings.BribeVexUsername == "" || BaseSettings.BribeVexPassword == "")
            {
                var navParam = new NavigationParameters();
                navParam.Add("templateProperties", TemplateProperties.Instance);
                await _navigationService.NavigateAsync("app:///AuthPage", navParam);
            }
            else
            {
                await _navigationService.NavigateAsync("app:///PinPage");
            }
        }

        /// <summary>
        /// Runs on every save, even when the URL is unchanged.
        /// </summary>
        void ClearDataCaches()
        {
            Mobile.Base.BinaryDataService.Instance.ClearCache();
        }
    }
}
