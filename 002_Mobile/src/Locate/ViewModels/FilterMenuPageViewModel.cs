/*
 * Backs the filter popup menu. It shows each current filter's name, or "-" when the filter is
 * unset. It opens the pages that pick a location, type, status or battery-state filter. It can
 * also clear all filters, or set the location filter to the staff member's own map location. The
 * labels are copied from SearchService once, by SetFilterValues in the constructor. Clearing
 * filters and setting the current location raise the static FilterChanged event after updating
 * SearchService. The staff location is loaded in the background at construction to decide whether
 * the my-location button appears.
 */
using NorneLin.Integrations.Framework.API.Resources;
using Mobile.Base;
using Mobile.Base.ViewModels;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using System;
using Xamarin.Forms;

namespace Mobile.Locate.ViewModels
{
    public class FilterMenuPageViewModel : BaseViewModel
    {
        private string locationfilter;
        private string typefilter;
        private string statusfilter;
        private string batteryStateFilter;
        private bool showSelectMyLocationButton;
        private readonly INavigationService _navigationService;

        public string LocationFilter
        {
            get { return locationfilter; }
            set { SetProperty(ref locationfilter, value); }
        }
        public string TypeFilter
        {
            get { return typefilter; }
            set { SetProperty(ref typefilter, value); }
        }
        public string StatusFilter
        {
            get { return statusfilter; }
            set { SetProperty(ref statusfilter, value); }
        }
        public string BatteryStateFilter
        {
            get { return batteryStateFilter; }
            set { SetProperty(ref batteryStateFilter, value); }
        }
        /// <summary>
        /// Plain property without change notification. SetFilterValues fills it together with the
        /// labels, and it is "" when no battery filter is set.
        /// </summary>
        public string BatteryStateLogicalKey { get; set; }
        public bool ShowSelectMyLocationButton
        {
            get { return showSelectMyLocationButton; }
            set { SetProperty(ref showSelectMyLocationButton, value); }
        }
        public SearchService SearchService { get; set; }
        public DelegateCommand RemoveAllFiltersCommand { get; private set; }
        public DelegateCommand LocationFilterCommand { get; private set; }
        public DelegateCommand TypeFilterCommand { get; private set; }
        public DelegateCommand StatusFilterCommand { get; private set; }
        public DelegateCommand BatteryStateFilterCommand { get; private set; }
        public DelegateCommand SetCurrentLocationCommand { get; private set; }

        public delegate void FilterChangedEvent(object sender, EventArgs args);
        /// <summary>
        /// The event is static, so subscribers get it from any instance of this view model and stay
        /// referenced until they unsubscribe.
        /// </summary>
        public static event FilterChangedEvent FilterChanged;

        public FilterMenuPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            AuthService = authService;

            RemoveAllFiltersCommand = new DelegateCommand(async () => await AllowOneAction(RemoveAllFilters));
            LocationFilterCommand = new DelegateCommand(async () => await AllowOneAction(LocationFilterPage));
            TypeFilterCommand = new DelegateCommand(async () => await AllowOneAction(TypeFilterPage));
            StatusFilterCommand = new DelegateCommand(async () => await AllowOneAction(StatusFilterPage));
            BatteryStateFilterCommand = new DelegateCommand(async () => await AllowOneAction(BatteryStateFilterPage));
            SetCurrentLocationCommand = new DelegateCommand(async () => await AllowOneAction(SetCurrentLocation));

            SearchService = new SearchService();
            _navigationService = navigationService;
            SetFilterValues();

            // The load is not awaited. Its continuation can run off the UI thread, so the bound
            // property is set through BeginInvokeOnMainThread. ContinueWith runs whether or not
            // the load succeeded. The button shows only when StaffLocation has a MapPosition.
            SearchService.LoadStaffLocation(AuthService.ApiConnection).ContinueWith((t) =>
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => ShowSelectMyLocationButton = SearchService.StaffLocation?.MapPosition != null);
            });
        }

        /// <summary>
        /// Each label falls back to "-" when its filter is null; for example, no type filter gives
        /// TypeFilter = "-". Nothing refreshes the labels on its own: they reflect SearchService
        /// only as of the last call here.
        /// </summary>
        public void SetFilterValues()
        {
            LocationFilter = SearchService.FilterLocation != null ? SearchService.FilterLocation.Name : "-";
            TypeFilter = SearchService.FilterType != null ? SearchService.FilterType.Name : "-";
            StatusFilter = SearchService.FilterStatus != null ? SearchService.FilterStatus.Name : "-";
            BatteryStateFilter = SearchService.FilterBatteryState != null ? SearchService.FilterBatteryState.Name : "-";
            BatteryStateLogicalKey = SearchService.FilterBatteryState != null ? SearchService.FilterBatteryState.LogicalKey : "";
        }

        private async System.Threading.Tasks.Task RemoveAllFilters()
        {
            // The popups close before the filters are cleared, so FilterChanged fires after the
            // menu is gone. FilterText is not cleared, only the four pick-list filters.
            await _navigationService.ClearPopupStackAsync();
            SearchService.FilterLocation = null;
            SearchService.FilterStatus = null;
            SearchService.FilterType = null;
            SearchService.FilterBatteryState = null;

            OnFilterChanged();
        }

        private async System.Threading.Tasks.Task LocationFilterPage()
        {
            // The filter page navigation is started but not awaited; only the popup clearing is
            // awaited. The same pattern is used for the type, status and battery-state pages.
            _navigationService.NavigateAsync("LocationFilterPage");
            await _navigationService.ClearPopupStackAsync();
        }

        private async System.Threading.Tasks.Task TypeFilterPage()
        {
            _navigationService.NavigateAsync("TypeFilterPage");
            await _navigationService.ClearPopupStackAsync();
        }

        private async System.Threading.Tasks.Task StatusFilterPage()
        {
            _navigationService.NavigateAsync("StatusFilterPage");
            await _navigationService.ClearPopupStackAsync();
        }

        private async System.Threading.Tasks.Task BatteryStateFilterPage()
        {
            _navigationService.NavigateAsync("BatteryStateFilterPage");
            await _navigationService.ClearPopupStackAsync();
        }

        private async System.Threading.Tasks.Task SetCurrentLocation()
        {
            Analytics.TrackEvent("FilterCurrentLocation");

            await _navigationService.ClearPopupStackAsync();

            // The location is loaded again here rather than reusing the constructor's load, so the
            // latest staff position is used.
            await SearchService.LoadStaffLocation(AuthService.ApiConnection);
            // A missing StaffLocation, MapPosition or Map makes this null, which clears the
            // location filter. For example, a position with no Map leaves FilterLocation null.
            SearchService.FilterLocation = SearchService.StaffLocation?.MapPosition?.Map?.Location;

            OnFilterChanged();
        }

        private void OnFilterChanged()
        {
            // The null-conditional invoke does nothing when there are no subscribers.
            FilterChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
