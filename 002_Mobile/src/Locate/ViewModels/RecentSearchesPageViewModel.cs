/*
 * Shows the stored search history and lets the user pick an entry to search with again. Picking
 * one refreshes that entry's cached filter objects, copies its filters onto a SearchService and
 * opens the list page, while the cancel action goes back.
 */
using Microsoft.AppCenter.Analytics;
using Mobile.Base;
using Mobile.Base.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mobile.Locate.ViewModels
{
    public class RecentSearchesPageViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        public DelegateCommand ActionCommand { get; private set; }
        public DelegateCommand<SearchHistoryEntry> ItemSelectedCommand { get; private set; }
        public SearchService SearchService { get; set; }

        public List<SearchHistoryEntry> RecentSearches { get; private set; }

        public bool RecentSearchesExist { get; private set; }

        public string ActionName
        {
            get
            {
                return "CANCEL";
            }
        }

        public RecentSearchesPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;

            SearchService = new SearchService();

            // History is read twice, once for the list and once for the flag. Both are taken at
            // construction and not refreshed afterwards.
            RecentSearches = SearchService.GetSearchHistory();

            RecentSearchesExist = SearchService.GetSearchHistory().Count > 0;

            ActionCommand = new DelegateCommand(async () =>
            {
                await AllowOneAction(CloseAsync);
            });

            ItemSelectedCommand = new DelegateCommand<SearchHistoryEntry>(async (search) =>
            {
                await NavigateToList(search);
            });
        }

        /// <summary>
        /// Runs through AllowOneAction. The location, status and type filters are reloaded one
        /// after another with the current API connection. Then every filter, including text and
        /// battery state, is copied onto SearchService before navigating to ListPage.
        /// </summary>
        private async Task NavigateToList(SearchHistoryEntry search)
        {
            await AllowOneAction(async () =>
            {
                //Reload cached objects
                await search.ReloadFilterLocation(AuthService.ApiConnection);
                await search.ReloadFilterStatus(AuthService.ApiConnection);
                await search.ReloadFilterType(AuthService.ApiConnection);

                Analytics.TrackEvent("RecentSearchSelected");

                SearchService.FilterText = search.FilterText;
                SearchService.FilterLocation = search.FilterLocation;
                SearchService.FilterStatus = search.FilterStatus;
                SearchService.FilterType = search.FilterType;
                SearchService.FilterBatteryState = search.FilterBatteryState;

                await _navigationService.NavigateAsync("ListPage");
            });
        }

        /// <summary>
        /// Returns to the previous page without changing any filters.
        /// </summary>
        private async Task CloseAsync()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
