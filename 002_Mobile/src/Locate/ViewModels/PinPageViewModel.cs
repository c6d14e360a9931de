/*
 * Drives a four-digit PIN screen that unlocks stored sign-in credentials, sets a first PIN, or
 * changes an existing one. Initialize picks the starting step: Create when either stored
 * credential is empty, otherwise Challenge. Digits build up through AddPinNumber until four are
 * entered, and then SubmitPin acts on CurrentStep. GoToStep resets the entry and the title for the
 * next step. A correct challenge either signs in or, when a change was requested, moves to Create;
 * Create leads to Confirm, and a matching confirmation re-encrypts the credentials under the new
 * PIN before signing in.
 */
using Mobile.Base;
using Mobile.Base.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Locate.ViewModels
{
    public class PinPageViewModel : BaseViewModel, IInitialize
    {
        /// <summary>
        /// Keys that Initialize reads from the navigation parameters; Username and Password are
        /// read only when no credentials are stored.
        /// </summary>
        public static class NavigationParams
        {
            public const string ChangeRequested = "changeRequested";
            public const string Username = "username";
            public const string Password = "password";
        }

        private string title;
        public string PinCodeMask { get => pinCodeMask; set => SetProperty(ref pinCodeMask, value); }
        public string Title { get => title; set => SetProperty(ref title, value); }

        private string bribevexUsername;
        private string bribevexPassword;
        private readonly INavigationService _navigationService;
        private readonly SearchService searchService;
        /// <summary>
        /// Set once in Initialize; when true, a correct challenge leads to choosing a new PIN
        /// instead of signing in, and the challenge title asks for the old PIN.
        /// </summary>
        private bool ChangeRequested { get; set; }

        /// <summary>
        /// Each get builds a new command; the digit string from the binding is handed to
        /// AddPinNumber.
        /// </summary>
        public DelegateCommand<string> AddPinNumberCommand
        {
            get
            {
                return new DelegateCommand<string>(async (number) =>
                {
                    await AddPinNumber(number);
                });
            }
        }
        public DelegateCommand SignOutCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    await AllowOneAction(SignOut);
                });
            }
        }

        public DelegateCommand RemovePinNumberCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    RemovePinNumber();
                });
            }
        }

        public PinPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;
            searchService = new SearchService();
        }

        #region Pin Entry

        /// <summary>
        /// pinCodeValue and PinCodeMask grow and shrink together, so the mask shows one dot per
        /// entered digit. pinCodeValueVerify holds the PIN typed at the Create step while Confirm
        /// is in progress.
        /// </summary>
        private string pinCodeValue = "";
        private string pinCodeMask = "";
        private string pinCodeValueVerify = "";

        /// <summary>
        /// Runs through AllowOneAction, and digits beyond the fourth are ignored. The fourth digit
        /// triggers SubmitPin: after "1", "2" and "3", a "4" makes the value "1234" and the mask
        /// four dots.
        /// </summary>
        private async Task AddPinNumber(string number)
        {
            await AllowOneAction(async () =>
            {
                if (pinCodeValue.Length < 4)
                {
                    PinCodeMask += "•";
                    pinCodeValue += number;
                    if (pinCodeValue.Length == 4)
                    {
                        await SubmitPin();
                    }
                }
            });
        }

        /// <summary>
        /// Drops the last character of both the value and the mask, and does nothing when no digit
        /// has been entered.
        /// </summary>
        private void RemovePinNumber()
        {
            if (pinCodeValue.Length > 0)
            {
                pinCodeValue = pinCodeValue.Substring(0, pinCodeValue.Length - 1);
                PinCodeMask = PinCodeMask.Substring(0, PinCodeMask.Length - 1);
            }
        }
        #endregion

        #region Flow Control

        /// <summary>
        /// Challenge checks the stored PIN, Create takes a new PIN, and Confirm repeats it for
        /// comparison.
        /// </summary>
        private enum PinStep { Challenge, Confirm, Create };
        private PinStep CurrentStep { get; set; }

        /// <summary>
        /// The entered PIN is the key for decrypting both stored credentials, and any exception
        /// from Decrypt counts as a wrong PIN. On success the decrypted values stay in the fields,
        /// ready for sign-in or re-encryption.
        /// </summary>
        private bool ValidatePin()
        {
            try
            {
                bribevexUsername = Encryption.Decrypt(BaseSettings.BribeVexUsername, pinCodeValue);
                bribevexPassword = Encryption.Decrypt(BaseSettings.BribeVexPassword, pinCodeValue);
            }
            catch
            {
                return false;
            }

            return true;
        }
        private async Task SubmitPin()
        {
            // The loading flag is cleared after the switch. The alert branches only queue their
            // alert on the main thread, so they reach that line before the user has answered.
            TemplateProperties.Instance.ShowLoading = true;
            switch (CurrentStep)
            {
                case PinStep.Challenge:
                    if (ValidatePin())
                    {
                        if (ChangeRequested)
                        {
                            GoToStep(PinStep.Create);
                        }
                        else
                        {
                            await SignInToBribeVex("app:///ListPage");
                        }
                    }
                    else
                    {
                        // The alert and the reset to Challenge run later on the main thread, so
                        // the entered digits stay until the alert is dismissed.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert", "PIN failed. Please re-enter PIN code.", "OK");
                            GoToStep(PinStep.Challenge);
                        });
                    }
                    break;
                case PinStep.Create:
                    // GoToStep(Confirm) copies the just-entered PIN into pinCodeValueVerify before
                    // it clears the entry.
                    GoToStep(PinStep.Confirm);
                    break;
                case PinStep.Confirm:
                    // Compares the PIN from Create with the one typed now. For example, "1234"
                    // then "1234" stores the credentials encrypted with "1234", while "1234" then
                    // "4321" shows an alert and returns to Create.
                    if (pinCodeValueVerify == pinCodeValue)
                    {
                        // Encrypts the plain credentials that were decrypted at Challenge or taken
                        // from the navigation parameters in Initialize.
                        BaseSettings.BribeVexUsername = Encryption.Encrypt(bribevexUsername, pinCodeValue);
                        BaseSettings.BribeVexPassword = Encryption.Encrypt(bribevexPassword, pinCodeValue);
                        await SignInToBribeVex("app:///ListPage");
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert", "PIN code does not match.", "OK");
                            GoToStep(PinStep.Create);
                        });
                    }
                    break;
            }
            TemplateProperties.Instance.ShowLoading = false;
        }

        /// <summary>
        /// Order matters: Confirm copies pinCodeValue into pinCodeValueVerify before the entry is
        /// cleared below.
        /// </summary>
        private void GoToStep(PinStep step)
        {
            switch (step)
            {
                case PinStep.Challenge:
                    pinCodeValueVerify = "";
                    if (ChangeRequested)
                    {
                        Title = "Enter old PIN";
                    }
                    else
                    {
                        Title = "Enter PIN to unlock";
                    }
                    break;
                case PinStep.Create:
                    pinCodeValueVerify = "";
                    Title = "Set a 4-digit PIN";
                    break;
                case PinStep.Confirm:
                    pinCodeValueVerify = pinCodeValue;
                    Title = "Confirm PIN";
                    break;
            }
            pinCodeValue = "";
            PinCodeMask = "";
            CurrentStep = step;
        }

        public void Initialize(INavigationParameters parameters)
        {
            // TryGetValue leaves changeRequested false when the key is absent.
            parameters.TryGetValue(NavigationParams.ChangeRequested, out bool changeRequested);
            ChangeRequested = changeRequested;

            if (BaseSettings.BribeVexUsername == "" || BaseSettings.BribeVexPassword == "")
            {
                // With no stored credentials, the username and password come from the navigation
                // parameters, so they can be encrypted once the new PIN is confirmed.
                parameters.TryGetValue(NavigationParams.Username, out bribevexUsername);
                parameters.TryGetValue(NavigationParams.Password, out bribevexPassword);
                GoToStep(PinStep.Create);
            }
            else
            {
                GoToStep(PinStep.Challenge);
            }
        }
        #endregion

        #region Data

        /// <summary>
        /// On success, loads the staff location through the signed-in connection and then
        /// navigates. On failure, it queues an error alert on the main thread without awaiting it,
        /// signs out and navigates to HostPage.
        /// </summary>
        private async Task SignInToBribeVex(string nextPage)
        {
            if (await AuthService.SignIn(BaseSettings.BribeVexServerUrl, bribevexUsername, bribevexPassword))
            {
                await searchService.LoadStaffLocation(AuthService.ApiConnection);
                await _navigationService.NavigateAsync(nextPage);
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Failed to sign in to server.", "OK");
                });
                await AuthService.SignOut();
                await _navigationService.NavigateAsync("app:///HostPage");
            }
        }

        private async Task SignOut()
        {
            await AuthService.SignOut();
            var navigationParams = new NavigationParameters();
            // Hands the shared TemplateProperties instance to the authentication page.
            navigationParams.Add("templateProperties", TemplateProperties.Instance);
            await _navigationService.NavigateAsync("app:///AuthPage", navigationParams);
        }
        #endregion
    }
}
