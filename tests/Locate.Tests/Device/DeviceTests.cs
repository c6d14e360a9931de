using System.Linq;
using Xunit;

namespace Locate.Tests.Device
{
    /// <summary>The app's start and settings jobs on the device stand-in, driven as a person would.</summary>
    public class DeviceTests : IClassFixture<DeviceFixture>
    {
        /// <summary>
        /// Package names; each names the folder under the data directory that holds that app's
        /// settings.db.
        /// </summary>
        const string Locate = "com.nornelin.Mobile.Locate", Sibling = "com.nornelin.Mobile.Other";
        readonly DeviceFixture fixture;

        public DeviceTests(DeviceFixture fixture) => this.fixture = fixture;

        [Fact]
        public void FirstStartGoesThroughServerSettingsSignInAndPinCreationToTheList()
        {
            // The fixture's run shows at five points: server settings, sign-in, PIN creation, the
            // list, then the list filtered by "pump".
            var screens = fixture.FirstStart.Screens;
            Assert.Contains("# Server Settings (HostPage)", screens[0]);
            Assert.Contains("# Sign In (AuthPage)", screens[1]);
            Assert.Contains("Set a 4-digit PIN", screens[2]);
            Assert.Contains("(ListPage)", screens[3]);
            Assert.Contains("Infusion Pump 1", screens[4]);
            // Reads from a copy, so the fixture's signed-in data stays as the first start left it.
            Assert.Equal(fixture.Servers.ApiUrl, DeviceFixture.Sql(fixture.SignedInData(), Locate, "SELECT value FROM settings WHERE name = 'bribevex_server_url'"));
        }

        [Fact]
        public void ServerSettingsAndSignInShowTheirAlerts()
        {
            // Four server tries (blank, scheme only, a closed port, the real server), each
            // followed by show and a dismissed alert, then a sign-in with a wrong password.
            var screens = DeviceRun.Start(fixture.NewData(), new string[0],
                "type LBI Server", "tap Continue", "show", "alert ok",
                "type LBI Server https://", "tap Continue", "show", "alert ok",
                "type LBI Server http://127.0.0.1:1", "tap Continue", "show", "alert ok",
                "type LBI Server " + fixture.Servers.ApiUrl, "tap Continue", "show", "alert ok",
                "type AuthPageUsernameEntry ann", "type AuthPagePasswordEntry wrong", "tap AuthPageSignInButton", "show").Screens;
            Assert.Contains("!! Alert: LBI server URL must start with http:// or https://", screens[0]);
            Assert.Contains("!! Alert: You must enter a valid BribeVex server URL", screens[1]);
            Assert.Contains("!! Alert: Cannot connect to Dorveren LBI server.", screens[2]);
            // Even the valid URL raises an alert: a warning that changing the server signs the
            // user out.
            Assert.Contains("!! Alert: Changing server settings will sign you out", screens[3]);
            Assert.Contains("!! Authentication Error:", screens[4]);
        }

        [Fact]
        public void SecondStartUnlocksWithThePinAfterAWrongOneThenBackStaysAndSignOutLeadsToSignIn()
        {
            // Wrong PIN 9999, dismiss the alert, then 1234; back on the list must leave the app on
            // the list before sign-out.
            var screens = DeviceRun.Start(fixture.SignedInData(), new string[0], new[] { "show" }
                .Concat(DeviceRun.Pin("9999")).Concat(new[] { "show", "alert ok" }).Concat(DeviceRun.Pin("1234"))
                .Concat(new[] { "back", "show", "tap OptionsMenuButton", "tap Sign Out", "show" }).ToArray()).Screens;
            Assert.Contains("Enter PIN to unlock", screens[0]);
            Assert.Contains("!! Alert: PIN failed.", screens[1]);
            Assert.Contains("(ListPage)", screens[2]);
            Assert.Contains("# Sign In (AuthPage)", screens[3]);
        }

        [Fact]
        public void SettingsArePulledFromASiblingAppOnFirstRunAndPushedToItOnALaterStart()
        {
            string data = fixture.NewData();
            string[] sibling = { "--sibling", Sibling };
            // Seeds the sibling app's settings table with the real server URL before the first
            // run.
            DeviceFixture.Sql(data, Sibling, "CREATE TABLE settings (name TEXT PRIMARY KEY ON CONFLICT REPLACE, value TEXT NOT NULL);"
                + "INSERT INTO settings VALUES ('bribevex_server_url', '" + fixture.Servers.ApiUrl + "')");
            // The first run goes straight to sign-in, so the server URL was taken from the sibling
            // and server settings were skipped.
            Assert.Contains("(AuthPage)", DeviceRun.Start(data, sibling, "show").Screens[0]);
            DeviceFixture.Sql(data, Sibling, "UPDATE settings SET value = 'http://changed' WHERE name = 'bribevex_server_url'");
            DeviceRun.Start(data, sibling, "show");
            // After the sibling's value is changed, a later start writes the app's own stored URL
            // back over it.
            Assert.Equal(fixture.Servers.ApiUrl, DeviceFixture.Sql(data, Sibling, "SELECT value FROM settings WHERE name = 'bribevex_server_url'"));
        }

        [Fact]
        public void AManagedServerUrlWinsOverTheStoredOne()
        {
            // Port 1 has no listener, so the managed URL sends the signed-in app back to server
            // settings with a locked field and a connection error.
            string screen = DeviceRun.Start(fixture.SignedInData(), new[] { "--restriction", "bribevex_server_url=http://127.0.0.1:1" }, "show").Screens[0];
            Assert.Contains("(HostPage)", screen);
            Assert.Contains("managed by your system administrator", screen);
            Assert.Contains("[LBI Server] _http://127.0.0.1:1_ (disabled)", screen);
            Assert.Contains("Cannot connect", screen);
        }
    }
}
