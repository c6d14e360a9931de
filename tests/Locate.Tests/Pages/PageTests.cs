/*
 * Drives the app on a device through DeviceFixture. Each run starts from the fixture's signed-in
 * data, enters a PIN, then replays text commands such as tap, type, item, back, alert and map.
 * Tests assert on the screens captured at each "show" and on the run's output. Run fixes the data
 * and the PIN 1234, while RunOn lets the settings test reuse the data and start a second run with
 * the new PIN. Pick builds the command steps for one filter page.
 */
using System.Linq;
using Locate.Tests.Device;
using Xunit;

namespace Locate.Tests.Pages
{
    /// <summary>The filter, favourite, recent-search, detail, map and settings jobs on the device, from a signed-in start.</summary>
    public class PageTests : IClassFixture<DeviceFixture>
    {
        /// <summary>
        /// Applies the My Location filter from the filter menu; several tests begin with it.
        /// </summary>
        static readonly string[] MyLocation = { "tap FilterMenuButton", "tap FilterMenuSelectMyLocation" };
        readonly DeviceFixture fixture;

        public PageTests(DeviceFixture fixture) => this.fixture = fixture;

        /// <summary>
        /// Screens are indexed by the order of "show" commands, so the first "show" becomes
        /// screens[0].
        /// </summary>
        DeviceRun Run(params string[] commands) => RunOn(fixture.SignedInData(), "1234", commands);

        /// <summary>
        /// The PIN commands come first and the test's commands follow; the second argument is
        /// always an empty array here.
        /// </summary>
        static DeviceRun RunOn(string data, string pin, params string[] commands) =>
            DeviceRun.Start(data, new string[0], DeviceRun.Pin(pin).Concat(commands).ToArray());

        /// <summary>
        /// Pick("Type", "pump", 1) gives "tap FilterMenuButton", "tap FilterMenuType", "type
        /// TypeFilterPageSearchBar pump", "item TypeFilterPageListView 1", "show"; a null search
        /// leaves out the type step.
        /// </summary>
        static string[] Pick(string filter, string search, int row) => new[] { "tap FilterMenuButton", "tap FilterMenu" + filter }
            .Concat(search == null ? new string[0] : new[] { $"type {filter}FilterPageSearchBar {search}" })
            .Concat(new[] { $"item {filter}FilterPageListView {row}", "show" }).ToArray();

        [Fact]
        public void EachFilterPageNarrowsTheListAndTheMenuShowsTheChoice()
        {
            // The four filters stack on one another, with one screen each, and a final "show" of
            // the open filter menu lists all four choices.
            var screens = Run(Pick("Location", "Floor 1", 1).Concat(Pick("Type", "pump", 1)).Concat(Pick("Status", "avail", 1))
                .Concat(Pick("BatteryState", null, 2)).Concat(new[] { "tap FilterMenuButton", "show" }).ToArray()).Screens;
            // The count falls from 7 to 2 to 1, and the battery filter leaves nothing.
            Assert.Contains("7 results found", screens[0]);
            Assert.Contains("2 results found", screens[1]);
            Assert.Contains("1 results found", screens[2]);
            Assert.Contains("Infusion Pump 1 | Available", screens[2]);
            Assert.Contains("Nothing Found", screens[3]);
            Assert.Contains("Battery State: Low", screens[3]);
            Assert.Contains("Location\nFloor 1\n", screens[4]);
            Assert.Contains("Type\nInfusion Pump\n", screens[4]);
            Assert.Contains("Status\nAvailable\n", screens[4]);
            Assert.Contains("Battery State\nLow\n", screens[4]);
        }

        [Fact]
        public void MyLocationFiltersToTheStaffFloorAndRemoveAllFiltersClearsIt()
        {
            // Screens are captured after the filter, with the filter menu open, and after Remove
            // All.
            var screens = Run(MyLocation.Concat(new[] { "show", "tap FilterMenuButton", "show", "tap FilterMenuRemoveAll", "show" }).ToArray()).Screens;
            Assert.Contains("7 results found", screens[0]);
            Assert.Contains("Location\nFloor 1\n", screens[1]);
            // After Remove All the start screen shows the greeting with no result count.
            Assert.Contains("Hello Ann Admin", screens[2]);
            Assert.DoesNotContain("results found", screens[2]);
        }

        [Fact]
        public void AFavouriteIsAddedListedAppliedAndDeleted()
        {
            // The favourite is saved while My Location is active; filters are cleared before it is
            // opened, so tapping it must reapply its own filter.
            var screens = Run(MyLocation.Concat(new[] { "tap AddFavoriteButton", "type AddFavoritePageNameEntry My floor", "tap AddFavoritePageSaveButton",
                "tap FilterMenuButton", "tap FilterMenuRemoveAll", "tap OptionsMenuButton", "tap OptionsMenuFavoritesButton", "show",
                "tap My floor", "show", "tap OptionsMenuButton", "tap OptionsMenuFavoritesButton", "tap FavoriteSearchesPageDeleteButton", "show" }).ToArray()).Screens;
            Assert.Contains("My floor\nLocation: Floor 1\n", screens[0]);
            // Applying the favourite brings back the same 7 results.
            Assert.Contains("7 results found", screens[1]);
            // Deleting the only favourite leaves the empty-list message.
            Assert.Contains("No favorite searches saved.", screens[2]);
            Assert.DoesNotContain("My floor", screens[2]);
        }

        [Fact]
        public void RecentSearchesListTheLastSearchesNewestFirstAndApplyOne()
        {
            // Row 2 of the recents list is the older "pump" search, so applying it must replace
            // the "wheel" results.
            var screens = Run("type ListPageSearchBar wheel", "tap OptionsMenuButton", "tap OptionsMenuRecentButton", "show",
                "item RecentSearchesPageListView 2", "show", "type ListPageSearchBar nurse's", "show").Screens;
            Assert.Contains("1. Search: wheel\n  2. Search: pump", screens[0]);
            Assert.Contains("Infusion Pump 3", screens[1]);
            Assert.DoesNotContain("Wheelchair", screens[1]);
            // The apostrophe must reach the search intact, giving a nothing-found message rather
            // than a load failure.
            Assert.Contains("Nothing found matching nurse's", screens[2]);
            Assert.DoesNotContain("Failed to load search results", screens[2]);
        }

        [Fact]
        public void TappingARowOpensTheDetailsOfEachKind()
        {
            // "back" returns to the list between details; rows 1, 2, 4 and 7 cover the staff,
            // equipment, patient visit and supply detail layouts.
            var screens = Run(MyLocation.Concat(new[] { "show", "item ListPageListView 1", "show", "back", "item ListPageListView 2", "show", "back",
                "item ListPageListView 4", "show", "back", "item ListPageListView 7", "show" }).ToArray()).Screens;
            Assert.Contains("1. Ann Admin", screens[0]);
            Assert.Contains("# Ann Admin (EntityDetailPage)", screens[1]);
            Assert.Contains("Staff\nEmail: ann@example.org", screens[1]);
            Assert.Contains("# Infusion Pump 1 (EntityDetailPage)", screens[2]);
            Assert.Contains("Equipment\nManufacturer: Acme\nModel: P100\nSerial Number: SN-1001", screens[2]);
            Assert.Contains("# J. Smith (EntityDetailPage)", screens[3]);
            Assert.Contains("Patient Visit\nMPI: MPI-450", screens[3]);
            Assert.Contains("# Glove Box A (EntityDetailPage)", screens[4]);
            Assert.Contains("Location: Clean Utility 1\nSupply", screens[4]);
        }

        [Fact]
        public void TheMapTabOfAFloorFeedsTheMapPageAndAMarkerTapOpensDetails()
        {
            // "map" prints each JavaScript bridge call to Output, and "map tap equipment|401" taps
            // the marker with that element type and id, which opens its detail page as the first
            // screen.
            var run = Run(MyLocation.Concat(new[] { "tap MapTab", "map", "map tap equipment|401", "show" }).ToArray());
            Assert.Contains("url: file:///android_asset/map.html\n", run.Output);
            Assert.Contains("jsBridge.getMapImageData(): iVBOR", run.Output);
            // The search results handed to the map page are JSON starting at the first result.
            Assert.Contains("jsBridge.getSearchResults(): {\"first-result\":0", run.Output);
            Assert.Contains("\"name\":\"Infusion Pump 2\"", run.Output);
            Assert.Contains("jsBridge.getSearchLocation(): {\"element-type\":\"location\",\"id\":\"102\"", run.Output);
            Assert.Contains("jsBridge.getStaffLocation(): {\"element-type\":\"staff\",\"id\":\"300\"", run.Output);
            // The map page is told that popups are enabled.
            Assert.Contains("jsBridge.getPopupsEnabled(): true", run.Output);
            Assert.Contains("# Infusion Pump 2 (EntityDetailPage)", run.Screens[0]);
        }

        [Fact]
        public void SettingsShowVersionAndServerListLicencesEditTheHostAndChangeThePin()
        {
            // Kept so that a second run can start from the same data after the PIN change.
            string data = fixture.SignedInData();
            // Order: settings, licences, back, change-PIN alert confirmed, old PIN 1234, new PIN
            // 5678 entered twice, then the host editor; the "show" steps give screens 0 to 6, with
            // 4 taken after the old PIN.
            var screens = RunOn(data, "1234", new[] { "tap OptionsMenuButton", "tap OptionsMenuSettingsButton", "show", "tap SettingsPageLicensesButton", "show",
                "tap SubPageActionButton", "tap SettingsPageChangePinButton", "show", "alert ok", "show" }.Concat(DeviceRun.Pin("1234")).Concat(new[] { "show" })
                .Concat(DeviceRun.Pin("5678")).Concat(DeviceRun.Pin("5678")).Concat(new[] { "show",
                "tap OptionsMenuButton", "tap OptionsMenuSettingsButton", "tap SettingsPageEditHostButton", "show" }).ToArray()).Screens;
            Assert.Contains("Version\n1.0\nServer\n" + fixture.Servers.ApiUrl, screens[0]);
            Assert.Contains("1. Xamarin.Forms 5.0.0.2662", screens[1]);
            Assert.Contains("!! Reset PIN:", screens[2]);
            Assert.Contains("Enter old PIN", screens[3]);
            // Entering the new PIN twice returns to the list page.
            Assert.Contains("(ListPage)", screens[5]);
            Assert.Contains("# Server Settings (HostPage)", screens[6]);
            Assert.Contains("_" + fixture.Servers.ApiUrl + "_", screens[6]);
            // A separate run from the same data accepts 5678 and reaches the list page.
            Assert.Contains("(ListPage)", RunOn(data, "5678", "show").Screens[0]);
        }
    }
}
