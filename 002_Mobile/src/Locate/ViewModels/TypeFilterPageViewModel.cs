/*
 * Drives a page where the user picks an entity type to filter searches by, mirroring the status
 * filter page. On navigation it loads types that are not hidden by default and wraps each as a
 * LocateEntityType. If SearchService already holds a status filter, the load is limited to the
 * matching type element type. Changes to FilterText come back through this object's own
 * PropertyChanged handler, which rebuilds FilteredTypes. Choosing a type stores it in
 * SearchService.FilterType and goes back; removing the filter stores null and goes back.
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
    public class TypeFilterPageViewModel : BaseViewModel, IInitialize
    {
        private string filterText = "";
        private List<LocateEntityType> types;
        private ObservableCollection<LocateEntityType> filteredTypes;

        private readonly INavigationService _navigationService;

        public DelegateCommand ActionCommand { get; private set; }
        public DelegateCommand RemoveFilterCommand { get; private set; }
        public DelegateCommand<LocateEntityType> ItemSelectedCommand { get; private set; }
        public string ActionName => "CANCEL";
        public string FilterText
        {
            get { return filterText; }
            set { SetProperty(ref filterText, value); }
        }
        public List<LocateEntityType> Types
        {
            get { return types; }
            set { SetProperty(ref types, value); }
        }
        public ObservableCollection<LocateEntityType> FilteredTypes
        {
            get { return filteredTypes; }
            set { SetProperty(ref filteredTypes, value); }
        }

        public SearchService SearchService { get; set; }

        /// <summary>
        /// Input required: None
        /// </summary>
        public TypeFilterPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;

            // The handler reacts only to FilterText, so reassigning FilteredTypes inside
            // FilterTypes does not trigger another refilter.
            PropertyChanged += FilterTypeChanged;
            SearchService = new SearchService();

            ActionCommand = new DelegateCommand(async () => await AllowOneAction(CloseAsync));
            ItemSelectedCommand = new DelegateCommand<LocateEntityType>(async (type) => await ItemSelected(type));
            RemoveFilterCommand = new DelegateCommand(async () => await RemoveFilter());
        }

        /// <summary>
        /// async void lets Prism continue at the first await, so the page may render with an empty
        /// list until loading finishes.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters) {
            // Block all actions until all items are loaded
            blockActions = true;

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("TypeFilterPage");

            TemplateProperties.Instance.ShowLoading = true;
            await LoadTypes();
            // Also runs after a failed load, in which case the previous Types, or an empty
            // sequence if none, is filtered.
            FilterTypes();
            TemplateProperties.Instance.ShowLoading = false;

            blockActions = false;
        }

        /// <summary>
        /// Called by Prism before OnNavigatedTo, so the loading indicator is already visible when
        /// the load starts.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            TemplateProperties.Instance.ShowLoading = true;
        }

        /// <summary>
        /// Fetches Entity types from BribeVex server.
        /// </summary>
        /// <returns>Task</returns>
        private async Task LoadTypes()
        {
            // Requests all types sorted ascending by Name, with the same selected fields as the
            // status page.
            ApiCollectionConvention<EntityType> loadConvention = new ApiCollectionConvention<EntityType>(new ApiSort(ApiSortDirections.ASC, "Name"), -1, "0");
            loadConvention.SelectString = "id,name,element-type,parent-hierarchy.sort(parent-hierarchy.total-count asc).name";
            loadConvention.FilterString = "hide-by-default eq 'false'";
            loadConvention.UseEncodedIds = false;
            if (SearchService.FilterStatus != null) {
                // Reverses the status page's mapping: a status filter of 'supply-status' becomes
                // 'supply-type'. Every 'status' substring is replaced, not just the suffix.
                string typeElementType = SearchService.FilterStatus.ElementType.Replace("status", "type");
                loadConvention.FilterString += $" and this.element-type eq '{typeElementType}'";
            }

            // The server request uses the connection held by the injected auth service.
            BribeVexDataListResponse<EntityType> response = await EntityType.LoadAll<EntityType>(AuthService.ApiConnection, loadConvention);
            // A non-OK response keeps the old Types and reports the HTTP code in an alert instead
            // of throwing.
            if (response.HttpCode == HttpStatusCode.OK) {
                Types = response.Data.Select(x => {
                    return new LocateEntityType(x);
                }).ToList();
            } else {
                await Application.Current.MainPage.DisplayAlert("Error", $"Failed to load entity types. HttpCode: {response.HttpCode}", "OK");
            }
        }

        /// <summary>
        /// Navigates back to the previous page after setting the FilterType in the SearchService.
        /// </summary>
        /// <param name="type">A LocateEntityType object.</param>
        private async Task ItemSelected(LocateEntityType type) 
        {
            await AllowOneAction(async () => {
                // Stores the wrapped LocateEntityType, whose ElementType the status page later
                // reads to narrow its own load.
                SearchService.FilterType = type;
                await _navigationService.GoBackAsync();
            });
        }

        private void FilterTypes()
        {
            // Keeps types whose lower-cased name contains the lower-cased filter. For example,
            // 'pump' keeps 'Infusion Pump', and an empty filter keeps all of them.
            FilteredTypes = new ObservableCollection<LocateEntityType>((Types ?? Enumerable.Empty<LocateEntityType>()).Where(x => x.Name.ToLower().Contains(FilterText?.ToLower() ?? "")));
        }

        private async Task RemoveFilter()
        {
            await AllowOneAction(async () => {
                // Clearing the type filter means a later status load gets no element-type
                // condition.
                SearchService.FilterType = null;
                await _navigationService.GoBackAsync();
            });
        }

        /// <summary>
        /// Refilters the filtered types when the filter text parameter changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FilterTypeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches the property name as a string literal, so it must stay in step with the
            // FilterText property.
            if (e.PropertyName == "FilterText")
            {
                FilterTypes();
            }
        }

        /// <summary>
        /// Goes back without changing SearchService.FilterType.
        /// </summary>
        private async Task CloseAsync()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
