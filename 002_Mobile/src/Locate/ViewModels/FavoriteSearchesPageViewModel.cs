/*
 * Lists the saved favorite searches and lets the user delete one or apply one. The list and
 * FavoriteSearchesExist are read in the constructor and read again after each delete, which keeps
 * them in step. Applying a favorite first reloads its location, status and type over the API
 * connection. It then copies all five filter fields into SearchService and makes the list page the
 * new navigation root.
 */
using Mobile.Base;
using Mobile.Base.ViewModels;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mobile.Locate.ViewModels
{
    public class FavoriteSearchesPageViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;

        private List<SearchHistoryEntry> favoriteSearches;
        private bool favoriteSearchesExist;

        public DelegateCommand ActionCommand { get; private set; }
        public DelegateCommand<SearchHistoryEntry> DeleteFavoriteCommand { get; private set; }
        public DelegateCommand<SearchHistoryEntry> ItemSelectedCommand { get; private set; }
        public SearchService SearchService { get; set; }
        public List<SearchHistoryEntry> FavoriteSearches
        {
            get { return favoriteSearches; }
            private set { SetProperty(ref favoriteSearches, value); }
        }
        public bool FavoriteSearchesExist
        {
            get { return favoriteSearchesExist; }
            private set { SetProperty(ref favoriteSearchesExist, value); }
        }
        public string ActionName => "CANCEL";

        public FavoriteSearchesPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;

            SearchService = new SearchService();
            FavoriteSearches = SearchService.GetFavoriteSearches();
            // FavoriteSearchesExist is true exactly when at least one favorite is stored. It is
            // recomputed every time FavoriteSearches is replaced.
            FavoriteSearchesExist = FavoriteSearches.Count > 0;

            ActionCommand = new DelegateCommand(async () => await AllowOneAction(CloseAsync));
            // DeleteFavorite is synchronous, so this command wraps it directly without an async
            // lambda.
            DeleteFavoriteCommand = new DelegateCommand<SearchHistoryEntry>(DeleteFavorite);
            ItemSelectedCommand = new DelegateCommand<SearchHistoryEntry>(async (SearchHistoryEntry search) => await NavigateToList(search));
        }

        private async Task NavigateToList(SearchHistoryEntry search)
        {
            await AllowOneAction(async () =>
            {
                // The three reloads run one after another on the same connection and finish before
                // any filter is copied, so the refreshed objects are the ones applied. The battery
                // state is copied as stored, with no reload.
                await search.ReloadFilterLocation(AuthService.ApiConnection);
                await search.ReloadFilterStatus(AuthService.ApiConnection);
                await search.ReloadFilterType(AuthService.ApiConnection);

                Analytics.TrackEvent("FavoriteSearchSelected");

                SearchService.FilterText = search.FilterText;
                SearchService.FilterLocation = search.FilterLocation;
                SearchService.FilterStatus = search.FilterStatus;
                SearchService.FilterType = search.FilterType;
                SearchService.FilterBatteryState = search.FilterBatteryState;
                await _navigationService.NavigateAsync("app:///ListPage");
            });
        }

        private void DeleteFavorite(SearchHistoryEntry favorite)
        {
            AllowOneAction(() =>
            {
                Analytics.TrackEvent("FavoriteSearchDeleted");
                SearchService.DeleteFavorite(favorite);
                // The list is read back from SearchService rather than edited in place. Assigning
                // it through the setter raises the change notification for the view.
                FavoriteSearches = SearchService.GetFavoriteSearches();
                FavoriteSearchesExist = FavoriteSearches.Count > 0;
            });
        }

        private async Task CloseAsync()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
