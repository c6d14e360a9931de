/*
 * View model for the list page that runs searches and opens the map, detail, favourite, filter and
 * options pages. Each search switches the shared loading flag on, stores the text in
 * SearchService, loads staff location and then search data, and switches the flag off. The four
 * filter name properties are copied from SearchService's filters on arrival and whenever
 * FilterMenuPageViewModel raises FilterChanged, and each copy is followed by a search.
 * OnDisappearing must pair with OnNavigatedTo to remove the static event handler.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Prism.Commands;
using Prism.Navigation;
using NorneLin.Integrations.Framework.API;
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
    /// <summary>
    /// Search text and filter names are bound properties; results themselves are loaded by
    /// SearchService rather than held here.
    /// </summary>
    public class ListPageViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;

        public DelegateCommand<EntityDetail> ItemSelectedCommand { get; private set; }
        public DelegateCommand MapTabCommand { get; private set; }
        public DelegateCommand<string> SearchCommand { get; private set; }
        public DelegateCommand SearchBarUnfocusedCommand { get; private set; }
        public DelegateCommand AddFavoriteCommand { get; private set; }
        public DelegateCommand FilterMenuCommand { get; private set; }
        public DelegateCommand OptionsMenuCommand { get; private set; }

        public SearchService SearchService { get; set; }

        private string filterText;
        public string FilterText
        {
            get => filterText;
            set => SetProperty(ref filterText, value);
        }

        private string locationFilterName;
        public string LocationFilterName
        {
            get => locationFilterName;
            set => SetProperty(ref locationFilterName, value);
        }

        private string typeFilterName;
        public string TypeFilterName
        {
            get => typeFilterName;
            set => SetProperty(ref typeFilterName, value);
        }

        private string statusFilterName;
        public string StatusFilterName
        {
            get => statusFilterName;
            set => SetProperty(ref statusFilterName, value);
        }

        private string batteryStateFilterName;
        public string BatteryStateFilterName
        {
            get => batteryStateFilterName;
            set => SetProperty(ref batteryStateFilterName, value);
        }



        public ListPageViewModel(INavigationService navigationService, IAuthService authService) {
            _navigationService = navigationService;
            AuthService = authService;
            SearchService = new SearchService();
            
            // Starts the bound text from the service's text, so returning to a new instance of
            // this page shows the search last run.
            FilterText = SearchService.FilterText;
            

            ItemSelectedCommand = new DelegateCommand<EntityDetail>(async (EntityDetail entity) =>
            {
                await NavigateToDetail(entity);
            });

            MapTabCommand = new DelegateCommand(async () =>
            {
                // The map and options commands go through AllowOneAction, as does the navigation
                // inside NavigateToDetail, but search, favourite and filter menu are called
                // directly.
                await AllowOneAction(NavigateToMap);
            });

            SearchCommand = new DelegateCommand<string>(async (string searchText) =>
            {
                await Search(searchText);
            });

            SearchBarUnfocusedCommand = new DelegateCommand(async () =>
            {
                await OnSearchBarUnfocused();
            });

            AddFavoriteCommand = new DelegateCommand(async () =>
            {
                await AddFavorite();
            });

             FilterMenuCommand = new DelegateCommand(async () =>
            {
                await OpenFilterMenu();
            });

            OptionsMenuCommand = new DelegateCommand(async () =>
            {
                await AllowOneAction(OpenOptionsMenu);
            });
        }

        public async override void OnNavigatedTo(INavigationParameters parameters)
            {
            // Subscribes to a static event. The handler is removed in OnDisappearing; without that
            // the static event keeps this instance alive and runs its search after the page is
            // gone. Removed first, so arriving again from a popup does not subscribe twice.
            FilterMenuPageViewModel.FilterChanged -= OnFilterChanged;
            FilterMenuPageViewModel.FilterChanged += OnFilterChanged;

            // A filter that is not set shows as an empty string rather than null in the bound
            // labels.
            LocationFilterName = SearchService.FilterLocation != null ? SearchService.FilterLocation.Name : "";
            TypeFilterName = SearchService.FilterType != null ? SearchService.FilterType.Name : "";
            StatusFilterName = SearchService.FilterStatus != null ? SearchService.FilterStatus.Name : "";
            BatteryStateFilterName = SearchService.FilterBatteryState != null ? SearchService.FilterBatteryState.Name : "";

            
            // Runs with the current FilterText, so arriving on the page refreshes results with
            // whatever text and filters are already stored.
            await Search();
        }

        public override void OnDisappearing() {
            FilterMenuPageViewModel.FilterChanged -= OnFilterChanged;
            base.OnDisappearing();
        }

        /// <summary>
        /// Same mapping as OnNavigatedTo, repeated so filter changes made while this page stays on
        /// screen still update the labels and results.
        /// </summary>
        private async void OnFilterChanged(object sender, EventArgs e) {

            LocationFilterName = SearchService.FilterLocation != null ? SearchService.FilterLocation.Name : "";
            TypeFilterName = SearchService.FilterType != null ? SearchService.FilterType.Name : "";
            StatusFilterName = SearchService.FilterStatus != null ? SearchService.FilterStatus.Name : "";
            BatteryStateFilterName = SearchService.FilterBatteryState != null ? SearchService.FilterBatteryState.Name : "";

            await Search();
        }


        private async Task OnSearchBarUnfocused()
        {
            // Only an empty box triggers a search here, so clearing the search bar and leaving it
            // restores the unfiltered results without pressing search; non-empty text waits for
            // SearchCommand.
            if(string.IsNullOrEmpty(FilterText)) {
                await Search();
            }
        }

        private async Task AddFavorite() {
            // Checks FilterIsSet on a new SearchService instance rather than the SearchService
            // property; with no filter set the command does nothing.
            var searchService = new SearchService();
            if(searchService.FilterIsSet) {
                await _navigationService.NavigateAsync("AddFavoritePage");
            }
        }

        private async Task OpenFilterMenu() {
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

        /// <summary>
        /// The two loads run in sequence, staff location first, both over the signed-in AuthService
        /// connection; the loading flag is cleared only after both complete.
        /// </summary>
        private async Task Search(string searchText)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("ListPageSearch");

            TemplateProperties.Instance.ShowLoading = true;
            // The text is stored before loading so both loads and later FilterText reads see the
            // same value.
            SearchService.FilterText = searchText;
            await SearchService.LoadStaffLocation(AuthService.ApiConnection);
            await SearchService.LoadSearchData(AuthService.ApiConnection);

            TemplateProperties.Instance.ShowLoading = false;
        }

        private async Task NavigateToDetail(EntityDetail entity)
        {
            await AllowOneAction(async () => {
                Analytics.TrackEvent("NavigateToDetailFromList");

                var navigationParams = new NavigationParameters();
                // The detail page receives the entity id, its element type and the current
                // TemplateProperties instance as named parameters.
                navigationParams.Add("entityId", entity.Id);
                navigationParams.Add("entityType", entity.ElementType);
                navigationParams.Add("templateProperties", TemplateProperties.Instance);

                await _navigationService.NavigateAsync("EntityDetailPage", navigationParams);
            });
        }

        private async Task NavigateToMap() {
            await _navigationService.NavigateAsync("app:///MapPage", null, null, false);
        }
    }
}
