/*
 * Runs the entity search for the locate screens. The filter properties feed BuildApiConvention,
 * and LoadSearchData sends the query, maps the returned entities and orders them by distance from
 * StaffLocation; each search that has a filter is also written to the stored history. Every
 * backing field is static, so all SearchService instances share the same filters and results, but
 * change notifications go only to the instance whose setter ran. History and favorites live as
 * JSON arrays in Settings and are parsed and rewritten whole on each call. LoadStaffLocation
 * should finish before LoadSearchData, because the distance sort reads StaffLocation.
 */
using Mobile.Base;
using Mobile.Base.Models.EntityDetail;
using Mobile.Locate.Models;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;
using Prism.Mvvm;

namespace Mobile.Locate
{
    public class SearchService : BindableBase
    {
        private static string filterText;
        private static Location filterLocation;
        private static EntityStatus filterStatus;
        private static EntityType filterType;
        private static LocateEntityBatteryState filterBatteryState;
        private static EntityDetail entityDetails;
        private static string entityDetailsJson;
        // Search
        private static List<EntityDetail> searchResults;
        private static string searchResultsJson;
        private static Location searchLocation;
        private static string searchLocationJson;
        private static Staff staffLocation;
        private static string staffLocationJson;
        private static bool foundSearchResults;

        public EntityDetail EntityDetails { get { return entityDetails; } set { SetProperty(ref entityDetails, value); } }

        public string EntityDetailsJson { get { return entityDetailsJson; } set { SetProperty(ref entityDetailsJson, value); } }

        /// <summary>
        /// Each filter setter also raises FilterIsSet, since that computed property has no setter
        /// of its own to notify binders.
        /// </summary>
        public Location FilterLocation { get { return filterLocation; } set { SetProperty(ref filterLocation, value); RaisePropertyChanged("FilterIsSet"); } }

        public EntityStatus FilterStatus { get { return filterStatus; } set { SetProperty(ref filterStatus, value); RaisePropertyChanged("FilterIsSet"); } }

        public EntityType FilterType { get { return filterType; } set { SetProperty(ref filterType, value); RaisePropertyChanged("FilterIsSet"); } }

        public LocateEntityBatteryState FilterBatteryState { get { return filterBatteryState; } set { SetProperty(ref filterBatteryState, value); RaisePropertyChanged("FilterIsSet"); } }

        public string FilterText { get { return filterText; } set { SetProperty(ref filterText, value); RaisePropertyChanged("FilterIsSet"); } }

        public List<EntityDetail> SearchResults { get { return searchResults; } set { SetProperty(ref searchResults, value); } }

        public string SearchResultsJson { get { return searchResultsJson; } set { SetProperty(ref searchResultsJson, value); } }

        public Location SearchLocation { get { return searchLocation; } set { SetProperty(ref searchLocation, value); } }

        public string SearchLocationJson { get { return searchLocationJson; } set { SetProperty(ref searchLocationJson, value); } }

        public Staff StaffLocation { get { return staffLocation; } set { SetProperty(ref staffLocation, value); } }

        public string StaffLocationJson { get { return staffLocationJson; } set { SetProperty(ref staffLocationJson, value); } }

        public bool FoundSearchResults { get { return foundSearchResults; } set { SetProperty(ref foundSearchResults, value); } }

        /// <summary>
        /// True when the text is non-empty or any of the four filter objects is non-null, so text
        /// made only of spaces still counts as a set filter.
        /// </summary>
        public bool FilterIsSet
        {
            get
            {
                return !string.IsNullOrEmpty(FilterText) ||
                    FilterLocation != null ||
                    FilterStatus != null ||
                    FilterType != null ||
                    FilterBatteryState != null;
            }
        }

        #region Search history

        /// <summary>
        /// The current filters go in at index 0 with an empty name, so history reads newest first;
        /// when an insert makes 21 entries, the last and oldest one is removed.
        /// </summary>
        public void SaveSearch()
        {
            JArray history = JArray.Parse(Settings.SearchHistory);
            SearchHistoryEntry entry = new SearchHistoryEntry(FilterText, FilterLocation, FilterStatus, FilterType, FilterBatteryState, "");
            history.Insert(0, JObject.Parse(entry.ToString()));
            if (history.Count > 20) { history.RemoveAt(history.Count - 1); } // Only store 20
            Settings.SearchHistory = history.ToString();
        }

        /// <summary>
        /// Favorites have no cap and no duplicate check, so saving the same filters twice stores
        /// two entries, each with its given name.
        /// </summary>
        public void AddFavorite(string name)
        {
            JArray history = JArray.Parse(Settings.FavoriteSearches);
            SearchHistoryEntry entry = new SearchHistoryEntry(FilterText, FilterLocation, FilterStatus, FilterType, FilterBatteryState, name);
            history.Insert(0, JObject.Parse(entry.ToString()));
            Settings.FavoriteSearches = history.ToString();
        }

        /// <summary>
        /// Rebuilds the array from every stored entry that SearchHistoryEntry.Equals says differs
        /// from favorite, so all matching copies go at once; if none match, the same list is
        /// written back.
        /// </summary>
        public void DeleteFavorite(SearchHistoryEntry favorite)
        {
            JArray history = JArray.Parse(Settings.FavoriteSearches);
            Settings.FavoriteSearches = new JArray(history.Where(x => !(new SearchHistoryEntry(x).Equals(favorite)))).ToString();
        }

        /// <summary>
        /// Entries come back in stored order, which SaveSearch keeps newest first.
        /// </summary>
        public List<SearchHistoryEntry> GetSearchHistory()
        {
            List<SearchHistoryEntry> records = new List<SearchHistoryEntry>();
            JArray jRecords = JArray.Parse(Settings.SearchHistory);
            foreach (JToken token in jRecords)
            {
                records.Add(new SearchHistoryEntry(token));
            }
            return records;
        }

        public List<SearchHistoryEntry> GetFavoriteSearches()
        {
            List<SearchHistoryEntry> records = new List<SearchHistoryEntry>();
            JArray jRecords = JArray.Parse(Settings.FavoriteSearches);
            foreach (JToken token in jRecords)
            {
                records.Add(new SearchHistoryEntry(token));
            }
            // Unlike history, favorites are reordered by SearchHistoryEntry's own comparison
            // instead of insertion order.
            records.Sort();
            return records;
        }

        #endregion

        #region API calls

        /// <summary>
        /// Searches within the filter's location; with no FilterLocation the id is null and no
        /// location clause is added.
        /// </summary>
        public async Task LoadSearchData(IApiConnection apiConnection)
        {
            await LoadSearchData(apiConnection, FilterLocation?.Id);
        }

        public async Task LoadSearchData(IApiConnection apiConnection, string searchLocationId)
        {
            // A null connection is handled like an empty filter: nothing is requested and nothing
            // is saved to history.
            if (apiConnection == null || !FilterIsSet)
            {
                // Search filters are not set, return empty results
                TemplateProperties.Instance.AddFavoriteIconColor = Xamarin.Forms.Color.FromRgb(102, 209, 238);
                SearchResults = new List<EntityDetail>();
                SearchResultsJson = "";
                FoundSearchResults = false;
                // Raised explicitly because SetProperty notifies only when the value changes, and
                // FoundSearchResults may already be false.
                RaisePropertyChanged("FoundSearchResults");
                return;
            }
            // Saved before the request, so a search is recorded even when loading fails.
            this.SaveSearch(); // Store this search in history
            TemplateProperties.Instance.AddFavoriteIconColor = Xamarin.Forms.Color.White;

            ApiCollectionConvention<Entity> convention = BuildApiConvention(searchLocationId);
            // Entity.LoadByRequest doesn't currently support pagination, so use LoadAll and request a limit of 1000+
            BribeVexDataListResponse<Entity> response = await Resource.LoadAll<Entity>(apiConnection, convention);
            if (response.Success)
            {
                List<EntityDetail> searchResultsList = response.Data.Select(x => new EntityDetail(x)).ToList();
                SearchResultsJson = response.Content;
                SearchResults = SortSearchResults(searchResultsList);
            }
            else
            {
                // Error loading search results
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    // The alert is posted to the main thread because the await above may resume on
                    // another thread; SearchResults and SearchResultsJson keep their previous
                    // values on failure.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", $"Failed to load search results. HttpCode: {response.HttpCode}", "OK");
                });
            }
            // A null list gives a null count, and the lifted comparison then yields false; after a
            // failure this reflects whatever results were kept.
            FoundSearchResults = (SearchResults?.Count > 0);
            RaisePropertyChanged("FoundSearchResults");
        }

        /// <summary>
        /// Builds one filter expression: fixed clauses keep only entities with sensors, a status
        /// and type not marked hidden, and an active resource state, then each set filter appends
        /// its own and-clause.
        /// </summary>
        private ApiCollectionConvention<Entity> BuildApiConvention(string searchLocationId)
        {
            ApiCollectionConvention<Entity> convention = ApiCollectionConvention<Entity>.Default;
            // FilterText is put inside quotes with each quote in it doubled, so the text stays one value.
            convention.FilterString = $"sensors.total-count gt '0' and status.hideFromUi ne 'true' and type.hide-by-default ne 'true' and type.resource-state.id eq 'active' and this matches '{FilterText?.Replace("'", "''")}'";
            convention.UseEncodedIds = false;

            // Example: location id 42 and a status filter with id 7 append " and current-location
            // in '42' and status.id eq '7'", in that order.
            if (!string.IsNullOrEmpty(searchLocationId))
            {
                convention.FilterString += $" and current-location in '{searchLocationId}'";
            }
            if (FilterStatus != null)
            {
                convention.FilterString += $" and status.id eq '{FilterStatus.Id}'";
            }
            if (FilterType != null)
            {
                convention.FilterString += $" and type in '{FilterType.Id}'";
            }
            if (FilterBatteryState != null)
            {
                convention.FilterString += $" and sensors.get(0).battery-state.id eq '{FilterBatteryState.Id}'";
            }

            convention.SelectString = "id,name,shortName,currentLocation.name,type.name,type.photo.id,elementType,status.name,photo.id,photo.uri,mapPosition.x,mapPosition.y,mapPosition.map.id,mapPosition.map.scale,mapPosition.map.scaleX,mapPosition.map.scaleY,mapPosition.map.image.height,mapPosition.map.image.id,mapPosition.map.location.id,status.name, sensors.battery-state";

            // The one LoadAll request returns at most 1000 entities.
            convention.Limit = 1000;

            // Ids that are null or not whole numbers become null, so only numeric location and
            // type ids reach the filter history.
            long? locationId = long.TryParse(FilterLocation?.Id, out long parsedLocationId) ? parsedLocationId : (long?)null;
            long? typeId = long.TryParse(FilterType?.Id, out long parsedTypeId) ? parsedTypeId : (long?)null;
            convention.AddListViewFilterHistory(locationId, typeId, FilterStatus?.Name, FilterText);

            return convention;
        }

        /// <summary>
        /// Orders results nearest first by straight-line distance from the staff position; without
        /// staff coordinates the list is returned untouched, in API order.
        /// </summary>
        private List<EntityDetail> SortSearchResults(List<EntityDetail> searchResultsList)
        {
            if (StaffLocation?.MapPosition?.X == null ||
                StaffLocation?.MapPosition?.Y == null)
            {
                return searchResultsList;
            }

            foreach (var result in searchResultsList)
            {
                // Only results on the staff's map id get a new Distance; results elsewhere or
                // missing a coordinate keep their existing Distance and are still sorted by it.
                // Two null map ids also compare equal here.
                if (result.MapPosition?.Map?.Id == StaffLocation?.MapPosition?.Map?.Id)
                {
                    if (result.MapPosition?.X != null)
                    {
                        if (result.MapPosition.Y != null)
                        {
                            double X1 = (double)result.MapPosition.X;
                            double X2 = (double)StaffLocation.MapPosition.X;
                            double Y1 = (double)result.MapPosition.Y;
                            double Y2 = (double)StaffLocation.MapPosition.Y;
                            // Example: a result at (3, 4) with staff at (0, 0) gives sqrt(9 + 16)
                            // = 5.
                            result.Distance = Math.Sqrt(Math.Pow(X1-X2, 2) + Math.Pow(Y1-Y2, 2));
                        }
                    }
                }
            }

            // Ascending, so the smallest distance comes first; List.Sort is unstable, so equal
            // distances may swap places.
            searchResultsList.Sort((a, b) => a.Distance.CompareTo(b.Distance));

            return searchResultsList;
        }

        /// <summary>
        /// The result feeds SortSearchResults; a null connection or failed request replaces
        /// StaffLocation with an empty Staff and the JSON with "{}", discarding any earlier value.
        /// </summary>
        public async Task LoadStaffLocation(IApiConnection apiConnection)
        {
            if (apiConnection != null)
            {
                ApiCollectionConvention<Staff> convention = ApiCollectionConvention<Staff>.Default;
                convention.SelectString = "name,mapPosition.x,mapPosition.y,mapPosition.map.id,mapPosition.map.name,mapPosition.map.scale,mapPosition.map.scaleX,mapPosition.map.scaleY,mapPosition.map.image.height,mapPosition.map.location.id,mapPosition.map.location.name,mapPosition.map.location.locationLevel.name,mapPosition.map.location.mapLocation.image.id";
                convention.UseEncodedIds = false;
                BribeVexDataResponse<Staff> response = await Staff.LoadByRequest(apiConnection, convention);
                if (response.Success)
                {
                    StaffLocation = response.Data;
                    StaffLocationJson = response.Content;
                    return;
                }
            }

            StaffLocation = new Staff();
            StaffLocationJson = "{}";
        }

        /// <summary>
        /// Passes on the filter's location id and returns the inner task directly, so this overload
        /// needs no async.
        /// </summary>
        public Task LoadSearchLocation(IApiConnection apiConnection)
        {
            return this.LoadSearchLocation(apiConnection, FilterLocation?.Id);
        }

        public async Task LoadSearchLocation(IApiConnection apiConnection, string locationId)
        {
            // A null, empty or whitespace id skips the request and falls through to the empty
            // Location below, as does a failed response.
            if (apiConnection != null && !String.IsNullOrWhiteSpace(locationId))
            {
                ApiCollectionConvention<Location> convention = ApiCollectionConvention<Location>.Default;
                convention.SelectString = "locationLevel.name,mapLocation.id,mapLocation.image.uri,mapLocation.image.width,mapLocation.image.height";
                convention.UseEncodedIds = false;
                BribeVexDataResponse<Location> response = await Location.Load<Location>(apiConnection, locationId, convention);
                if (response.Success)
                {
                    SearchLocation = response.Data;
                    SearchLocationJson = response.Content;
                    return;
                }
            }

            SearchLocation = new Location();
            SearchLocationJson = "{}";
        }

        #endregion
    }
}
