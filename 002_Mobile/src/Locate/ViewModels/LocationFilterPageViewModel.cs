/*
 * View model for a location picker that loads locations from the API, filters them as the user
 * types, and writes the chosen location, or null, to SearchService.FilterLocation before going
 * back. Loading happens in OnNavigatedTo, while Initialize only turns the loading flag on ahead of
 * it. FilterText changes reach FilterLocations through the instance's own PropertyChanged event,
 * and the result replaces FilteredLocations as a new collection each time.
 */
using System;
using System.Linq;
using static System.Linq.Enumerable;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Xamarin.Essentials;
using Prism.Commands;
using Prism.Navigation;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework;
using Mobile.Base;
using Mobile.Base.ViewModels;
using Mobile.Locate.Models;
using Mobile.Base.Models.EntityDetail;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;

using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Mobile.Locate.ViewModels
{
    public class LocationFilterPageViewModel : BaseViewModel, IInitialize
    {

        public DelegateCommand ActionCommand { get; private set; }
        /// <summary>
        /// Fixed label; the action command only goes back, leaving the stored filter unchanged.
        /// </summary>
        public string ActionName { get => "CANCEL";  }

        public DelegateCommand RemoveFilterCommand { get; private set; }


        string filterText = "";
        public string FilterText {
            get => filterText;
            set => SetProperty(ref filterText, value);
        }

        List<LocateLocation> locations;
        public List<LocateLocation> Locations
        {
            get => locations;
            set => SetProperty(ref locations, value);
        }

        ObservableCollection<LocateLocation> filteredLocations;
        public ObservableCollection<LocateLocation> FilteredLocations
        {
            get => filteredLocations;
            set => SetProperty(ref filteredLocations, value);
        }

        public SearchService SearchService { get; set; }
        public DelegateCommand<LocateLocation> ItemSelectedCommand { get; private set; }


        private readonly INavigationService _navigationService;

        public LocationFilterPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;

            // Subscribing to its own PropertyChanged lets a plain bound FilterText setter trigger
            // re-filtering without extra code in the setter.
            PropertyChanged += FilterLocationChanged;

            SearchService = new SearchService();

            ActionCommand = new DelegateCommand(async () =>
            {
                await AllowOneAction(CloseAsync);
            });

            ItemSelectedCommand = new DelegateCommand<LocateLocation>(async (LocateLocation loc) =>
            {
                await ItemSelected(loc);
            });

            RemoveFilterCommand = new DelegateCommand(async () =>
            {
                await RemoveFilter();
            });

            // Starts empty so FilterLocations has a list to read even if loading fails.
            Locations = new List<LocateLocation>();
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // blockActions stays set while locations load, then is cleared once the filtered list
            // has been built.
            blockActions = true;

            TemplateProperties.Instance.ShowLoading = true;
            Analytics.TrackEvent("LocationFilterPage");

            await LoadLocations();
            FilterLocations();

            TemplateProperties.Instance.ShowLoading = false;

            blockActions = false;
        }

         async Task LoadLocations()
        {
            // Sorted by Name descending; the other two arguments are passed as they stand.
            var convention = new NorneLin.Integrations.Framework.API.ApiCollectionConvention<NorneLin.Integrations.Framework.API.Resources.Location>(new ApiSort(ApiSortDirections.DESC, "Name"), -1, "0");
            // Keeps only locations whose level rank is greater than 1 and less than 7.
            convention.FilterString = "location-level.rank gt '1' and location-level.rank lt '7'";
            // Requests only the id, name, map location, level name, and the parent hierarchy's
            // names and levels ordered by rank ascending.
            convention.SelectString = "id,name,parent-hierarchy.sort(location-level.rank asc).name,parent-hierarchy.sort(location-level.rank asc).location-level," +
                                  "location-level.name,map-location";
            convention.UseEncodedIds = false;

            var locResult = await Resource.LoadAll<NorneLin.Integrations.Framework.API.Resources.Location>(AuthService.ApiConnection, convention);
            if (locResult.Success)
            {
                Locations = locResult.Data.Select(x => new LocateLocation(x)).ToList();
            }
            else
            {
                // On failure Locations keeps its previous value, initially empty, and the alert
                // shows the HTTP code.
                await Application.Current.MainPage.DisplayAlert("Error", $"Failed to load locations. HttpCode: {locResult.HttpCode}", "OK");
            }
        }

        async Task ItemSelected(LocateLocation loc)
        {
            await AllowOneAction(async () => {
                // The filter is stored before going back so the page underneath can read it when
                // it reappears.
                SearchService.FilterLocation = loc;
                await _navigationService.GoBackAsync();
            });
        }

        void FilterLocations()
        {
            // Case-insensitive substring match by lowering both sides; null or empty FilterText
            // matches every location, and "WARD" matches a location named "East ward" because
            // "east ward" contains "ward".
            FilteredLocations = new ObservableCollection<LocateLocation>(
                Locations.Where(x => x.Name.ToLower().Contains(FilterText?.ToLower() ?? ""))
            );
        }

        async Task RemoveFilter()
        {
            await AllowOneAction(async () => {
                // Setting null clears the location filter rather than picking a location.
                SearchService.FilterLocation = null;
                await _navigationService.GoBackAsync();
            });
        }

        public void FilterLocationChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FilterText is handled, so assigning FilteredLocations inside FilterLocations
            // raises PropertyChanged again without looping.
            if(e.PropertyName == "FilterText")
            {
                FilterLocations();
            }
        }

        public void Initialize(INavigationParameters parameters)
        {
            // Prism calls Initialize before OnNavigatedTo, so the loading indicator appears before
            // the page starts fetching.
            TemplateProperties.Instance.ShowLoading = true;
        }

        async Task CloseAsync()
        {
            await _navigationService.GoBackAsync();
        }

    }
}
