/*
 * Tests search history without a device. One test round-trips a history entry through its JSON
 * text and checks equality, hash and the types it restores. The other plugs a dictionary-backed
 * settings store into BaseSettings, so SearchService can add, list and delete favourites in
 * memory.
 */
using System.Collections.Generic;
using System.Linq;
using Mobile.Base;
using Mobile.Locate;
using Mobile.Locate.Models;
using Newtonsoft.Json.Linq;
using NorneLin.Integrations.Framework.API.Resources;
using Xunit;

namespace Locate.Tests.Mobile
{
    public class SearchHistoryTests
    {
        /// <summary>
        /// Nothing is treated as managed, and a missing key reads as null.
        /// </summary>
        private class MemorySettings : ISettingsService
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();
            public bool IsManagedSetting(string key) => false;
            public string GetValue(string key) => values.TryGetValue(key, out var value) ? value : null;
            public void SetValue(string key, string value) => values[key] = value;
        }

        [Fact]
        public void EntryWrittenAndReadBackEqualsTheOriginal()
        {
            var entry = new SearchHistoryEntry("pump", new Location { Id = "301", Name = "Floor 3" }, new EquipmentStatus { Id = "5", Name = "In use" },
                new EquipmentType { Id = "8", Name = "Infusion pump" }, new LocateEntityBatteryState("2", "Low"), "Pumps on 3");

            // The entry is written with ToString and parsed back through JObject, the same path a
            // stored entry takes.
            var read = new SearchHistoryEntry(JObject.Parse(entry.ToString()));

            // Equality and hash code must agree, so a read entry matches the original in
            // comparisons and hash sets.
            Assert.Equal(entry, read);
            Assert.Equal(entry.GetHashCode(), read.GetHashCode());
            // The filter status is rebuilt as its concrete type, not as a general resource.
            Assert.IsType<EquipmentStatus>(read.FilterStatus);
            Assert.Equal(("Floor 3", "In use", "equipment-type", "Low"), (read.FilterLocation.Name, read.FilterStatus.Name, read.FilterType.ElementType, read.FilterBatteryState.Name));
        }

        [Fact]
        public void DeleteFavoriteRemovesExactlyThatFavorite()
        {
            // Must run before SearchService stores favourites; it gives this test a fresh, empty
            // store.
            BaseSettings.InitSettings(new MemorySettings());
            var search = new SearchService { FilterText = "pump", FilterLocation = new Location { Id = "301", Name = "Floor 3" } };
            // Both favourites are saved with the same filters under different names, so deletion
            // cannot pick by filters alone.
            search.AddFavorite("Pumps");
            search.AddFavorite("Pumps again");
            search.FilterText = "bed";
            search.AddFavorite("Beds");

            // Single throws if no favourite, or more than one, is named "Pumps".
            search.DeleteFavorite(search.GetFavoriteSearches().Single(x => x.Name == "Pumps"));

            // The expected order is "Beds" first, then "Pumps again".
            Assert.Equal(new[] { "Beds", "Pumps again" }, search.GetFavoriteSearches().Select(x => x.Name));
        }
    }
}
