/*
 * Drives a sign-in screen. The bound Username and Password fields feed a validity flag. The
 * sign-in command normalizes both values and asks the auth service to authenticate against the
 * configured server URL. On success it navigates to a PIN page carrying the credentials; on
 * failure it shows an error and clears the fields. A TemplateProperties object supplied at
 * navigation time controls the loading indicator during the call. Sign-in and settings navigation
 * both run through the base class's single-action guard, so repeated taps are dropped while one is
 * in progress.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace Mobile.Base.ViewModels
{
    public class AuthPageViewModel : BaseViewModel, IInitialize
    {
        /// <summary>
        /// Keys the caller must use in the navigation parameters passed to Initialize.
        /// </summary>
        public static class NavigationParams
        {
            public const string TemplateProperties = "templateProperties";
        }

        private readonly INavigationService _navigationService;
        private string password;
        private string username;
        private bool loginFieldsValid;
        private bool maskPassword;
        private ITemplateProperties templateProperties;

        public string Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }

        public string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        public bool LoginFieldsValid
        {
            get => loginFieldsValid;
            set => SetProperty(ref loginFieldsValid, value);
        }

        public bool MaskPassword
        {
            get => maskPassword;
            set => SetProperty(ref maskPassword, value);
        }

        public ITemplateProperties TemplateProperties
        {
            get => templateProperties;
            set => SetProperty(ref templateProperties, value);
        }

        public DelegateCommand SignInCommand { get; private set; }
        public DelegateCommand SettingsCommand { get; private set; }
        public DelegateCommand TogglePasswordCommand { get; private set; }
        public DelegateCommand<string> LoginTextChangedCommand { get; private set; }

        public AuthPageViewModel(
            INavigationService navigationService,
            IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;
            // Both navigation commands go through AllowOneAction, so a tap that arrives while
            // either one is still running returns without doing anything; the toggle and
            // text-changed commands are not gated.
            SettingsCommand = new DelegateCommand(async () => await AllowOneAction(NavigateToSettings));
            SignInCommand = new DelegateCommand(async () => await AllowOneAction(SignIn));
            TogglePasswordCommand = new DelegateCommand(TogglePassword);
            LoginTextChangedCommand = new DelegateCommand<string>(LoginTextChanged);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // The password starts masked each time the page is initialized; if the template key is
            // absent, TemplateProperties keeps whatever value it already had.
            MaskPassword = true;
            if (parameters.TryGetValue(NavigationParams.TemplateProperties, out ITemplateProperties templateProperties))
            {
                TemplateProperties = templateProperties;
            }
        }

        private void LoginTextChanged(string value)
        {
            // Validity is computed from the bound properties. The user name needs a non-whitespace
            // character, while any non-empty password counts: user "  " with password "x" gives
            // false, and user "a" with password " " gives true.
            if (!string.IsNullOrWhiteSpace(Username) && !string.IsNullOrEmpty(Password))
                LoginFieldsValid = true;
            else
                LoginFieldsValid = false;
        }

        private async Task SignIn()
        {
            try
            {
                // The normalized values are written back to the bound properties, so the screen
                // shows the cleaned text, and the same values are both sent to the service and
                // passed on after success.
                Username = Username.Trim().ReplaceWeirdCharacters();
                Password = Password.ReplaceWeirdCharacters();
                TemplateProperties.ShowLoading = true;

                bool auth;
                try
                {
                    auth = await AuthService.SignIn(BaseSettings.BribeVexServerUrl, Username, Password);
                }
                catch (Exception e)
                {
                    // Only an exception thrown by the service lands here. It is reported to App
                    // Center along with the server URL and any endpoint details the exception
                    // carries in its Data. The loading indicator is then cleared and the method
                    // returns without navigating.
                    var properties = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "BribeVexServerUrl", BaseSettings.BribeVexServerUrl },
                        { "AuthServiceUrl", e.Data["AuthServiceUrl"] as string },
                        { "ApiConnectionBaseUrl", (e.Data["ApiConnection"] as NorneLin.Integrations.Framework.API.ApiConnection)?.BaseUrl }
                    };
                    Crashes.TrackError(e, properties);
                    // BeginInvokeOnMainThread does not wait, so the loading flag is cleared before
                    // the user dismisses this alert.
                    Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayAlert("Error", "Unable to communicate with BribeVex server.", "OK"));
                    TemplateProperties.ShowLoading = false;
                    return;
                }

                if (auth)
                {
                    var navigationParameters = new NavigationParameters { { "username", Username }, { "password", Password } };
                    await _navigationService.NavigateAsync("app:///PinPage", navigationParameters);
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The fields are cleared only after the alert is dismissed, because the
                        // assignments follow the awaited DisplayAlert inside the main-thread
                        // callback.
                        await Application.Current.MainPage.DisplayAlert("Authentication Error", "Unable to login. Verify your User Name and Password or contact your System Administrator.", "OK");
                        Username = "";
                        Password = "";
                    });
                }

                TemplateProperties.ShowLoading = false;
            }
            catch (Exception)
            {
                // Any other exception, such as one from normalizing or navigation, still clears
                // the loading flag before being rethrown to the command's async handler.
                TemplateProperties.ShowLoading = false;
                throw;
            }
        }

        private async Task NavigateToSettings()
        {
            await _navigationService.NavigateAsync("SettingsPage");
        }

        private void TogglePassword()
        {
            MaskPassword = !MaskPassword;
        }
    }
}
