/*
 * Round-trips a saved search through a one-line JSON string: ToString writes it, and the JToken
 * constructor reads it back, with the battery state also keeping its LogicalKey. The Reload
 * methods swap a filter for a freshly loaded copy. They leave it as it was when the connection is
 * missing, the filter has no id, or the load fails. Entries are equal when the name, text and
 * every filter id agree, while sorting looks at the name alone.
 */
using System;
using System.Reflection;
using Mobile.Locate.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.Serialization.Json;
using Task = System.Threading.Tasks.Task;

namespace Mobile.Locate
{
    /// <summary>
    /// One saved search (recent or favourite). Stored as a JSON object holding the filter text and
    /// the id, element type and name of each filter resource; location, status and type are
    /// reloaded over the API before use.
    /// </summary>
    public class SearchHistoryEntry : IComparable<SearchHistoryEntry>, IComparable
    {
        // The framework's own Newtonsoft settings: resources are built by element type and
        // protected setters (ElementType, LogicalKey) are filled.
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new SerializationSettings().JsonSerializerSettings);

        /// <summary>
        /// The display name is also the only key that CompareTo uses.
        /// </summary>
        public string Name { get; set; }
        public string FilterText { get; set; }
        public Location FilterLocation { get; set; }
        public EntityStatus FilterStatus { get; set; }
        public EntityType FilterType { get; set; }
        public LocateEntityBatteryState FilterBatteryState { get; set; }

        /// <summary>
        /// Any filter may be null; a null filter is written as JSON null and read back as null.
        /// </summary>
        public SearchHistoryEntry(string filterText, Location filterLocation, EntityStatus filterStatus, EntityType filterType, LocateEntityBatteryState filterBatteryState, string name)
        {
            FilterText = filterText;
            FilterLocation = filterLocation;
            FilterStatus = filterStatus;
            FilterType = filterType;
            FilterBatteryState = filterBatteryState;
            Name = name;
        }

        /// <summary>
        /// A missing key gives a null field: the string casts turn a null token into null, and Read
        /// does the same for the resources.
        /// </summary>
        public SearchHistoryEntry(JToken token)
        {
            Name = (string)token["Name"];
            FilterText = (string)token["FilterText"];
            FilterLocation = Read<Location>(token["FilterLocation"]);
            FilterStatus = Read<EntityStatus>(token["FilterStatus"]);
            FilterType = Read<EntityType>(token["FilterType"]);
            // The value is read as the base BatteryState and then wrapped, because the property
            // holds a LocateEntityBatteryState.
            var batteryState = Read<BatteryState>(token["FilterBatteryState"]);
            FilterBatteryState = batteryState == null ? null : new LocateEntityBatteryState(batteryState);
        }

        public async Task ReloadFilterLocation(IApiConnection apiConnection)
        {
            // Without a connection or a stored id, nothing is loaded, and the entry keeps the bare
            // id-and-name copy it was read with.
            if (apiConnection == null || FilterLocation?.Id == null) return;
            // Only the listed fields are requested. A failed response leaves FilterLocation
            // holding its stored copy.
            var response = await Location.Load<Location>(apiConnection, FilterLocation.Id, Select<Location>("id,name,location-level.name,map-location.id,map-location.image.id"));
            if (response.Success) FilterLocation = new LocateLocation(response.Data);
        }

        public async Task ReloadFilterStatus(IApiConnection apiConnection)
        {
            if (apiConnection == null || FilterStatus?.Id == null) return;
            var response = await ResourceBasic.Load<EntityStatus>(apiConnection, FilterStatus.Id, Select<EntityStatus>("id,name,element-type"));
            if (response.Success) FilterStatus = new LocateEntityStatus(response.Data);
        }

        public async Task ReloadFilterType(IApiConnection apiConnection)
        {
            if (apiConnection == null || FilterType?.Id == null) return;
            var response = await ResourceBasic.Load<EntityType>(apiConnection, FilterType.Id, Select<EntityType>("id,name,element-type"));
            if (response.Success) FilterType = new LocateEntityType(response.Data);
        }

        /// <summary>
        /// The select string limits which fields the server returns, and encoded ids are turned off
        /// for the request.
        /// </summary>
        private static ApiCollectionConvention<T> Select<T>(string select) where T : ResourceBasic
        {
            var convention = ApiCollectionConvention<T>.Default;
            convention.SelectString = select;
            convention.UseEncodedIds = false;
            return convention;
        }

        public override string ToString()
        {
            // The battery state is written like the other filters, plus its LogicalKey. When the
            // battery state is null, Write gives a JSON null, so the pattern test fails and the
            // key is skipped.
            var battery = Write(FilterBatteryState, FilterBatteryState?.Name);
            if (battery is JObject b) b["LogicalKey"] = FilterBatteryState.LogicalKey;
            // For example, name "Pumps", text "icu" and only a type filter give
            // {"Name":"Pumps","FilterText":"icu","FilterLocation":null,"FilterStatus":null,"FilterType":{Id,
            // ElementType, Name},"FilterBatteryState":null} on a single line.
            return new JObject
            {
                ["Name"] = Name,
                ["FilterText"] = FilterText,
                ["FilterLocation"] = Write(FilterLocation, FilterLocation?.Name),
                ["FilterStatus"] = Write(FilterStatus, FilterStatus?.Name),
                ["FilterType"] = Write(FilterType, FilterType?.Name),
                ["FilterBatteryState"] = battery
            }.ToString(Formatting.None);
        }

        // A resource built in code has no ElementType yet: its class's [ElementType] names it.
        private static JToken Write(Resource resource, string name) => resource == null ? JValue.CreateNull() : new JObject
        {
            ["Id"] = resource.Id,
            ["ElementType"] = resource.ElementType ?? resource.GetType().GetCustomAttribute<ElementTypeAttribute>(true)?.Name,
            ["Name"] = name
        };

        /// <summary>
        /// A missing key gives a null token, and an explicit JSON null gives a Null-typed token;
        /// both become null rather than an empty resource.
        /// </summary>
        private static T Read<T>(JToken token) where T : class => token == null || token.Type == JTokenType.Null ? null : token.ToObject<T>(Serializer);

        /// <summary>
        /// Filters are compared by id only, so a reloaded filter, which is a new object with the
        /// same id, still equals the stored one.
        /// </summary>
        public override bool Equals(object obj) => obj is SearchHistoryEntry other && Name == other.Name && FilterText == other.FilterText &&
            FilterLocation?.Id == other.FilterLocation?.Id && FilterStatus?.Id == other.FilterStatus?.Id &&
            FilterType?.Id == other.FilterType?.Id && FilterBatteryState?.Id == other.FilterBatteryState?.Id;

        /// <summary>
        /// Uses the same members as Equals, so equal entries produce equal hashes.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Name, FilterText, FilterLocation?.Id, FilterStatus?.Id, FilterType?.Id, FilterBatteryState?.Id);

        /// <summary>
        /// The comparison is culture-aware and ignores case. A null other supplies a null name, and
        /// string.Compare ranks null first, so any entry compares greater than null.
        /// </summary>
        public int CompareTo(SearchHistoryEntry other) => string.Compare(Name, other?.Name, StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// An object of another type becomes null through the as cast, so it compares like a null
        /// entry instead of throwing.
        /// </summary>
        public int CompareTo(object obj) => CompareTo(obj as SearchHistoryEntry);
    }
}
