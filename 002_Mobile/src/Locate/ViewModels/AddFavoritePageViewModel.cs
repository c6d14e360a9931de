/*
 * Backs the popup for saving the current search as a favorite. The name field starts with the
 * SearchService filter text and can be edited. Save records an analytics event, stores the
 * favorite under that name and closes all popups. Cancel closes the popups without storing
 * anything. Every command runs its action through AllowOneAction.
 */
using Mobile.Base.ViewModels;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;

namespace Mobile.Locate.ViewModels
{
    public class AddFavoritePageViewModel : BaseViewModel
    {
        private string favoriteName;

        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand OptionsMenuCommand { get; private set; }
        private INavigationService NavigationService { get; set; }
        private SearchService SearchService { get; set; }

        public string FavoriteName
        {
            get { return favoriteName; }
            set { SetProperty(ref favoriteName, value); }
        }

        public AddFavoritePageViewModel(INavigationService navigationService)
        {
            NavigationService = navigationService;
            SearchService = new SearchService();

            // FilterText is read only once, at construction. Later changes to the search text
            // don't reach this field after the popup has opened.
            FavoriteName = SearchService.FilterText;

            SaveCommand = new DelegateCommand(async () => await AllowOneAction(Save));
            CancelCommand = new DelegateCommand(async () => await AllowOneAction(Cancel));
            OptionsMenuCommand = new DelegateCommand(async () => await AllowOneAction(OpenOptionsMenu));
        }

        private async Task Cancel()
        {
            await NavigationService.ClearPopupStackAsync();
        }

        private async Task Save()
        {
            Analytics.TrackEvent("FavoriteSearchSaved");
            // The name goes to AddFavorite exactly as typed. No check happens here, so an empty or
            // unchanged name is stored as given.
            SearchService.AddFavorite(FavoriteName);
            // Closing the popup comes after the favorite is added, so the popup stays open while
            // the add runs.
            await NavigationService.ClearPopupStackAsync();
        }

        private async Task OpenOptionsMenu()
        {
            await NavigationService.NavigateAsync("OptionsMenuPage");
        }
    }
}
