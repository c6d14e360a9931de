/*
 * Drives a page where the user picks an entity status to filter searches by. When the page is
 * navigated to, it loads non-hidden statuses from the server and wraps each as a
 * LocateEntityStatus. If SearchService already holds a type filter, the load is limited to the
 * matching status element type. Typing into FilterText raises this object's own PropertyChanged,
 * which it handles by rebuilding FilteredStatuses with a case-insensitive substring match.
 * Selecting a status stores it in SearchService.FilterStatus and goes back; removing the filter
 * stores null and goes back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Mobile.Base;
using Mobile.Base.ViewModels;
using Mobile.Locate.Models;
using Prism;
using Prism.Commands;
using Prism.Navigation;
using NorneLin.Integrations.Framework;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace Mobile.Locate.ViewModels {
    public class StatusFilterPageViewModel : BaseViewModel, IInitialize
    {
        private string filterText = "";
        private List<LocateEntityStatus> statuses;
        private ObservableCollection<LocateEntityStatus> filteredStatuses;

        private readonly INavigationService _navigationService;

        public DelegateCommand ActionCommand { get; private set; }
        public DelegateCommand RemoveFilterCommand { get; private set; }
        public DelegateCommand<LocateEntityStatus> ItemSelectedCommand { get; private set; }
        public string ActionName => "CANCEL";
        public string FilterText
        {
            get { return filterText; }
            set { SetProperty(ref filterText, value); }
        }
        public List<LocateEntityStatus> Statuses
        {
            get { return statuses; }
            set { SetProperty(ref statuses, value); }
        }
        public ObservableCollection<LocateEntityStatus> FilteredStatuses
        {
            get { return filteredStatuses; }
            set { SetProperty(ref filteredStatuses, value); }
        }

        public SearchService SearchService { get; set; }

        /// <summary>
        /// Input required: None
        /// </summary>
        public StatusFilterPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;

            // Subscribing to its own PropertyChanged means every FilterText change made through
            // SetProperty triggers a refilter. The handler ignores every other property, including
            // FilteredStatuses itself, so the refilter does not loop.
            PropertyChanged += FilterStatusChanged;
            SearchService = new SearchService();

            ActionCommand = new DelegateCommand(async () => await AllowOneAction(CloseAsync));
            ItemSelectedCommand = new DelegateCommand<LocateEntityStatus>(async (status) => await ItemSelected(status));
            RemoveFilterCommand = new DelegateCommand(async () => await RemoveFilter());
        }

        /// <summary>
        /// Being async void, this returns to Prism at the first await, so the page can appear
        /// before the list is filled.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters) {
            // Block all actions until all items are loaded
            blockActions = true;

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("StatusFilterPage");

            TemplateProperties.Instance.ShowLoading = true;
            await LoadStatuses();
            // Runs even after a failed request; FilteredStatuses is then built from the unchanged
            // Statuses, which FilterStatuses treats as empty when null.
            FilterStatuses();
            TemplateProperties.Instance.ShowLoading = false;

            blockActions = false;
        }

        /// <summary>
        /// Prism calls Initialize before OnNavigatedTo, so the loading indicator shows as early as
        /// possible; OnNavigatedTo turns it off after loading.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            TemplateProperties.Instance.ShowLoading = true;
        }

        /// <summary>
        /// Fetches Entity statuses from BribeVex server.
        /// </summary>
        /// <returns>Task</returns>
        private async Task LoadStatuses()
        {
            ApiCollectionConvention<EntityStatus> loadConvention = new ApiCollectionConvention<EntityStatus>(new ApiSort(ApiSortDirections.ASC, "Name"), -1, "0");
            loadConvention.SelectString = "id,name,element-type,parent-hierarchy.sort(parent-hierarchy.total-count asc).name";
            loadConvention.FilterString = "hide-from-ui eq 'false'";
            loadConvention.UseEncodedIds = false;
            if (SearchService.FilterType != null) {
                // Maps the chosen type's element type to the matching status element type by text
                // replacement. For example, 'equipment-type' becomes 'equipment-status', which
                // EntityTypeName shows as 'Equipment'. Replace changes every occurrence of 'type'
                // in the string.
                string statusElementType = SearchService.FilterType.ElementType.Replace("type", "status");
                // Appended with 'and', so the hide-from-ui condition still applies.
                loadConvention.FilterString += $" and this.element-type eq '{statusElementType}'";
            }

            BribeVexDataListResponse<EntityStatus> response = await EntityStatus.LoadAll<EntityStatus>(AuthService.ApiConnection, loadConvention);
            // Any code other than 200 OK leaves Statuses unchanged and shows the code in an alert,
            // while the page stays open.
            if (response.HttpCode == HttpStatusCode.OK) {
                Statuses = response.Data.Select(x => {
                    return new LocateEntityStatus(x);
                }).ToList();
            } else {
                await Application.Current.MainPage.DisplayAlert("Error", $"Failed to load entity statuses. HttpCode: {response.HttpCode}", "OK");
            }
        }

        /// <summary>
        /// Navigates back to the previous page after setting the FilterStatus in the SearchService.
        /// </summary>
        /// <param name="status">An EntityStatus object.</param>
        private async Task ItemSelected(EntityStatus status) 
        {
            await AllowOneAction(async () => {
                SearchService.FilterStatus = status;
                await _navigationService.GoBackAsync();
            });
        }

        private void FilterStatuses()
        {
            // Lower-cases both sides for a case-insensitive match. An empty or null FilterText
            // keeps every status, because Contains("") is true, and a null Statuses yields an
            // empty collection. Example: the filter 'av' keeps 'Available' but drops 'In use'.
            FilteredStatuses = new ObservableCollection<LocateEntityStatus>((Statuses ?? Enumerable.Empty<LocateEntityStatus>()).Where(x => x.Name.ToLower().Contains(FilterText?.ToLower() ?? "")));
        }

        private async Task RemoveFilter()
        {
            await AllowOneAction(async () => {
                SearchService.FilterStatus = null;
                await _navigationService.GoBackAsync();
            });
        }

        /// <summary>
        /// Refilters the filtered statuses when the filter text parameter changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FilterStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            // Compares against a literal property name, so renaming FilterText without changing
            // this string would stop the list from refiltering.
            if (e.PropertyName == "FilterText")
            {
                FilterStatuses();
            }
        }

        /// <summary>
        /// Cancel goes back without touching SearchService.FilterStatus, leaving any earlier choice
        /// in place.
        /// </summary>
        private async Task CloseAsync()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
