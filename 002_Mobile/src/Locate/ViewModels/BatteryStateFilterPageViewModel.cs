/*
 * Drives the page that lists battery states fetched from the API and lets the user pick one as the
 * battery-state filter or clear it. Initialize turns the loading indicator on. OnNavigatedTo then
 * sets blockActions, resets the list to empty and loads the states. Only after the load finishes
 * does it turn the indicator off and clear blockActions. Selecting a state writes it to
 * SearchService.FilterBatteryState and goes back. Removing the filter writes null and goes back.
 * ActionCommand only goes back and leaves the filter unchanged.
 */
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using Mobile.Base;
using Mobile.Base.ViewModels;
using Microsoft.AppCenter.Analytics;
using Mobile.Locate.Models;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace Mobile.Locate.ViewModels
{
    public class BatteryStateFilterPageViewModel : BaseViewModel, IInitialize
    {
        private ObservableCollection<LocateEntityBatteryState> batteryStates;
        private readonly INavigationService _navigationService;

        public DelegateCommand ActionCommand { get; private set; }
        public DelegateCommand RemoveFilterCommand { get; private set; }
        public DelegateCommand<LocateEntityBatteryState> ItemSelectedCommand { get; private set; }
        public string ActionName => "CANCEL";
        public ObservableCollection<LocateEntityBatteryState> BatteryStates
        {
            get { return batteryStates; }
            set { SetProperty(ref batteryStates, value); }
        }
        public SearchService SearchService { get; set; }

        public BatteryStateFilterPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            AuthService = authService;
            _navigationService = navigationService;
            SearchService = new SearchService();

            ActionCommand = new DelegateCommand(async () => await AllowOneAction(CloseAsync));
            ItemSelectedCommand = new DelegateCommand<LocateEntityBatteryState>(async (LocateEntityBatteryState batteryState) => await ItemSelected(batteryState));
            RemoveFilterCommand = new DelegateCommand(async () => await RemoveFilter());
        }

        /// <summary>
        /// This is async void, so the navigation call does not wait for the load. blockActions and
        /// the loading indicator stay set until LoadBatteryStates returns.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            blockActions = true;
            TemplateProperties.Instance.ShowLoading = true;
            Analytics.TrackEvent("BatteryStateFilterPage");

            // The list is emptied before loading. A skipped or failed load therefore shows an
            // empty list instead of states from an earlier visit.
            BatteryStates = new ObservableCollection<LocateEntityBatteryState>();
            await LoadBatteryStates();

            TemplateProperties.Instance.ShowLoading = false;
            blockActions = false;
        }

        private async Task LoadBatteryStates()
        {
            // Only the name, id and logical-key fields are requested, and ids come back unencoded.
            ApiCollectionConvention<BatteryState> options = new ApiCollectionConvention<BatteryState>(ApiSort.None, 3, "")
            {
                SelectString = "name, id, logical-key",
                UseEncodedIds = false
            };

            ApiConnection connection = AuthService.ApiConnection;
            // With no API connection the load is skipped without any message, and the list stays
            // empty.
            if (connection != null)
            {
                BribeVexDataListResponse<BatteryState> response = await Resource.LoadAll<BatteryState>(connection, options);
                if (response.Success)
                {
                    // Each BatteryState resource is wrapped in a LocateEntityBatteryState. The
                    // whole collection is swapped in one assignment, which raises a single
                    // property change for the binding.
                    BatteryStates = new ObservableCollection<LocateEntityBatteryState>(
                        response.Data.Select(x => new LocateEntityBatteryState(x)).ToList());
                }
                else
                {
                    // On a failed response the user sees an alert with the HTTP code, and the list
                    // stays empty.
                    await Application.Current.MainPage.DisplayAlert("Error", $"Failed to load battery states. HttpCode: {response.HttpCode}", "OK");
                }
            }
        }

        /// <summary>
        /// The command calls this without AllowOneAction, so the guard is applied here around
        /// setting the filter and going back.
        /// </summary>
        private async Task ItemSelected(LocateEntityBatteryState batteryState)
        {
            await AllowOneAction(async () =>
            {
                SearchService.FilterBatteryState = batteryState;
                await _navigationService.GoBackAsync();
            });
        }

        private async Task RemoveFilter()
        {
            await AllowOneAction(async () =>
            {
                // Null means no battery-state filter; the filter menu shows "-" for it.
                SearchService.FilterBatteryState = null;
                await _navigationService.GoBackAsync();
            });
        }

        /// <summary>
        /// Prism calls Initialize before OnNavigatedTo, so the loading indicator is already showing
        /// when navigation completes.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            TemplateProperties.Instance.ShowLoading = true;
        }

        private async Task CloseAsync()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
