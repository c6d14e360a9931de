/*
 * Drives a map search page: it keeps the filter text and map image for the view, runs searches
 * through SearchService and MapService, and raises MapDataUpdated when results are ready. Each
 * search starts from a command, from arriving on the page, or from the static
 * FilterMenuPageViewModel.FilterChanged event. It reads the API connection from AuthService and
 * reports progress through the shared TemplateProperties loading flag. Its other commands open the
 * filter, options, favorite, detail and list pages.
 */
using NorneLin.Integrations.Framework.API;
using Microsoft.AppCenter.Analytics;
using Mobile.Base;
using Mobile.Base.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Locate.ViewModels
{
    public class MapPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised at the end of every completed Search, after all loads finish, so the view can
        /// redraw from the loaded data.
        /// </summary>
        public delegate void MapDataUpdatedEvent(object sender, EventArgs args);
        public event MapDataUpdatedEvent MapDataUpdated;

        // fields
        private readonly INavigationService _navigationService;
        private string filterText;
        private string mapImageData;
        private bool showMap;

        // properties
        public SearchService SearchService { get; set; }
        public IMapService MapService { get; set; }
        public string MapImageData { get => mapImageData; set => SetProperty(ref mapImageData, value); }
        public string FilterText { get => filterText; set => SetProperty(ref filterText, value); }
        public bool ShowMap { get => showMap; set => SetProperty(ref showMap, value); }

        // commands
        public DelegateCommand<string> ItemSelectedCommand { get; private set; }
        public DelegateCommand ListTabCommand { get; private set; }
        public DelegateCommand<string> SearchCommand { get; private set; }
        public DelegateCommand SearchBarUnfocusedCommand { get; private set; }
        public DelegateCommand AddFavoriteCommand { get; private set; }
        public DelegateCommand FilterMenuCommand { get; private set; }
        public DelegateCommand OptionsMenuCommand { get; private set; }

        // constructor
        public MapPageViewModel(INavigationService navigationService, IAuthService authService, IMapService mapService)
        {
            _navigationService = navigationService;
            AuthService = authService;
            MapService = mapService;

            SearchService = new SearchService();
            // Seeds the bound text from SearchService, so the first search writes the same filter
            // back unchanged.
            FilterText = SearchService.FilterText;

            SearchCommand = new DelegateCommand<string>(async (searchText) =>
            {
                await Search(searchText);
            });
            ItemSelectedCommand = new DelegateCommand<string>(NavigateToDetail);
            // Only the list-tab and options commands, plus detail navigation, go through
            // AllowOneAction.
            ListTabCommand = new DelegateCommand(async () => await AllowOneAction(NavigateToList));
            SearchBarUnfocusedCommand = new DelegateCommand(async () => await OnSearchBarUnfocused());
            AddFavoriteCommand = new DelegateCommand(async () => await AddFavorite());
            FilterMenuCommand = new DelegateCommand(async () => await OpenFilterMenu());
            OptionsMenuCommand = new DelegateCommand(async () => await AllowOneAction(OpenOptionsMenu));
        }

        // protected methods
        protected virtual void OnMapDataUpdated()
        {
            MapDataUpdated?.Invoke(this, EventArgs.Empty);
        }

        // private methods
        private async void OnFilterChanged(object sender, EventArgs e)
        {
            // Reruns the search with the current FilterText once the filter menu reports a change.
            await Search();
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // FilterChanged is a static event, so it holds this view model until OnDisappearing
            // removes the handler; every navigation here subscribes once and runs a fresh search.
            FilterMenuPageViewModel.FilterChanged -= OnFilterChanged;
            FilterMenuPageViewModel.FilterChanged += OnFilterChanged;
            await Search();
        }

        public override void OnDisappearing()
        {
            FilterMenuPageViewModel.FilterChanged -= OnFilterChanged;
            base.OnDisappearing();
        }

        private async Task OnSearchBarUnfocused()
        {
            // Reruns the search only when the bar loses focus with null or empty text, so clearing
            // the box restores unfiltered results.
            if (string.IsNullOrEmpty(FilterText))
            {
                await Search();
            }
        }

        private async Task AddFavorite()
        {
            // FilterIsSet is read from a newly created SearchService, not from the SearchService
            // property.
            SearchService searchService = new SearchService();
            if (searchService.FilterIsSet)
                await _navigationService.NavigateAsync("AddFavoritePage");
        }

        private async Task OpenFilterMenu()
        {
            await _navigationService.NavigateAsync("FilterMenuPage");
        }

        private async Task OpenOptionsMenu()
        {
            await _navigationService.NavigateAsync("OptionsMenuPage");
        }

        private async Task Search()
        {
            await Search(FilterText);
        }

        private async Task Search(string searchText)
        {
            // Computed before loading: the map shows only when the filter location has a
            // MapLocation and its level is named "Floor"; with any link null, the result is false.
            ShowMap = SearchService.FilterLocation?.MapLocation != null && SearchService.FilterLocation?.LocationLevel?.Name == "Floor";
            Analytics.TrackEvent("MapPageSearch");

            TemplateProperties.Instance.ShowLoading = true;

            // Stores the text before the loads so they run with the new filter.
            SearchService.FilterText = searchText;

            // The image id is null when any part of the location chain is missing, and that null
            // is still passed to LoadMapImage.
            MapImageData = await MapService.LoadMapImage(SearchService.FilterLocation?.MapLocation?.Image?.Id);
            // The three loads run one after another, each awaited, all using the same API
            // connection.
            await SearchService.LoadStaffLocation(AuthService.ApiConnection);
            await SearchService.LoadSearchData(AuthService.ApiConnection);
            await SearchService.LoadSearchLocation(AuthService.ApiConnection);

            TemplateProperties.Instance.ShowLoading = false;

            OnMapDataUpdated();
        }

        private void NavigateToDetail(string entityData)
        {
            AllowOneAction(() =>
            {
                Analytics.TrackEvent("NavigateToDetailFromMap");

                // Expects "type|id", for example "Room|42" gives type "Room" and id "42"; text
                // without '|' throws IndexOutOfRangeException at index 1.
                var entityType = entityData.Split('|')[0];
                var entityId = entityData.Split('|')[1];

                var navigationParams = new NavigationParameters();
                navigationParams.Add("entityId", entityId);
                navigationParams.Add("entityType", entityType);
                navigationParams.Add("templateProperties", TemplateProperties.Instance);

                // Navigation is posted to the UI thread and is not awaited by this action.
                Device.BeginInvokeOnMainThread(async () => await _navigationService.NavigateAsync("EntityDetailPage", navigationParams));
            });
        }

        private async Task NavigateToList()
        {
            await _navigationService.NavigateAsync("app:///ListPage");
        }
    }
}
