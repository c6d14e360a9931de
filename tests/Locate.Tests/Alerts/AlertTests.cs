using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BribeVexServer;
using Locate.Tests.Device;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Serializers;
using Xunit;

namespace Locate.Tests.Alerts
{
    /// <summary>Urgent alerts, clearing and push notifications on the device stand-in against both servers.</summary>
    public class AlertTests : IClassFixture<DeviceFixture>
    {
        /// <summary>
        /// Shared per test class: the running servers plus the data a signed-in first start left
        /// behind.
        /// </summary>
        readonly DeviceFixture fixture;

        public AlertTests(DeviceFixture fixture) => this.fixture = fixture;

        [Fact]
        public void OnlyAnUrgentAlertCreatedOnTheServerOpensItsPageWhereAuthorization12ClearsIt()
        {
            // A copy of the signed-in data, so the app opens on the PIN prompt instead of server
            // settings.
            using var device = new LiveDevice(fixture.SignedInData());
            // Unlocks with the fixture's PIN 1234 and waits until the list page is up before any
            // alert is posted.
            device.Show("(ListPage)", DeviceRun.Pin("1234").ToArray());
            Api("alerts", "name=Low%20Battery&urgent=false&alerting-location=110");
            Api("alerts/500/escalate", "");
            // Only this alert is urgent; its id is kept to check the store after clearing.
            string id = Api("alerts", "name=Code%20Blue&urgent=true&alerting-location=113");

            // Polls for up to 20 seconds, because the alert reaches the app asynchronously after
            // the POST.
            string screen = device.Show("Code Blue");
            Assert.Contains("(AlertDetailPage)", screen);
            Assert.Contains("Room 201", screen);
            Assert.Contains("[ClearAlertButton]", screen);
            // Clearing goes back to the list: neither the non-urgent alert nor the update opened a page under it.
            Assert.Contains("(ListPage)", device.Show("(ListPage)", "tap ClearAlertButton"));
            // Clearing writes a closed value on the server's stored alert, not just a change on
            // the screen.
            Assert.NotNull(fixture.Servers.Store.Get(id)["closed"]);
        }

        [Fact]
        public void AStaffWithAuthorization33MayClearOnlyAlertsAtTheirOwnLocation()
        {
            // An urgent alert at location 113; alert 500 below is the one whose page lacks the
            // clear button.
            string here = Api("alerts", "name=Nurse%20Call&message=Room+201+calls&urgent=true&alerting-location=113");
            // Signs in as nick: replacing " ann" turns "… ann" into "… nick" and "… ann123" into
            // "… nick123". SignIn has no show, so screens[0] is the page opened by the first push
            // and screens[1] the one opened by the second.
            var screens = DeviceRun.Start(fixture.NewData(), new string[0], DeviceRun.SignIn(fixture.Servers.ApiUrl).Select(c => c.Replace(" ann", " nick"))
                .Concat(new[] { "push alertId=" + here, "show", "back", "push alertId=500", "show" }).ToArray()).Screens;
            Assert.Contains("Room 201 calls", screens[0]);
            Assert.Contains("[ClearAlertButton]", screens[0]);
            Assert.Contains("Nurse call in Room 101", screens[1]);
            Assert.DoesNotContain("[ClearAlertButton]", screens[1]);
        }

        [Fact]
        public void ANotificationServerSetByRestrictionHearsSignInThePushHandlersResetAndSignOut()
        {
            // The fixture's servers throw their log away, so this test starts its own servers to
            // read the push-notification calls.
            var log = new ConcurrentQueue<string>();
            using var servers = Servers.Start(log: log.Enqueue);
            // Restrictions point the app's notification server at loopback and at the port these
            // servers actually listen on.
            string[] restrictions = { "--restriction", "notification_server_url=http://127.0.0.1", "--restriction", "notification_server_port=" + new Uri(servers.NotificationUrl).Port };
            var screens = DeviceRun.Start(fixture.NewData(), restrictions, DeviceRun.SignIn(servers.ApiUrl)
                .Concat(new[] { "push alertId=500 title=Nurse", "show", "back", "tap OptionsMenuButton", "tap Sign Out", "show" }).ToArray()).Screens;
            Assert.Contains("Nurse call in Room 101", screens[0]);
            Assert.Contains("(AuthPage)", screens[1]);

            // Only the POSTs sent to the notification server, in the order they arrived.
            var calls = log.Where(l => l.StartsWith("push-notifications: POST")).ToList();
            // Captures the token the app sent when it associated itself with staff 300 at sign-in;
            // a non-matching first call leaves it empty.
            var token = Regex.Match(calls[0], "associate-token app-id=locate&platform=Android&token=([^&]+)&staff-id=300 -> 200 associated").Groups[1].Value;
            Assert.NotEqual("", token);
            Assert.Contains(calls, l => l.EndsWith("notification-reset app-id=locate&staff-id=300 -> 200 reset"));
            // Sign-out must be the last call, and it must disassociate the same token that was
            // associated.
            Assert.EndsWith($"disassociate-token token={token} -> 200 disassociated", calls.Last());
        }

        /// <summary>Posts a form through the API client as ann (long ids); returns the written resource's id.</summary>
        string Api(string path, string form)
        {
            // A new connection for each call; the unauthenticated flag is discarded because the
            // assertion below catches a failed post.
            using var connection = new ApiConnection(fixture.Servers.ApiUrl, "ann", "ann123", out _) { Serializer = new JsonSerializer() };
            // Blocks on the task; id-encoding=long makes the returned id plain, like 500, so it
            // can go straight into push commands.
            var response = connection.Post($"{connection.RestUrl()}{path}.json?id-encoding=long", form).Result;
            // On failure the response body becomes the assertion message.
            Assert.True(response.Success, response.Content);
            return response.UpdatedResources[0].Id;
        }

        /// <summary>A device run fed step by step, so the server can act while the app runs.</summary>
        sealed class LiveDevice : IDisposable
        {
            readonly Process process;
            /// <summary>
            /// Filled by OutputDataReceived on another thread, so every read and write takes the
            /// lock.
            /// </summary>
            readonly StringBuilder output = new StringBuilder();

            public LiveDevice(string data)
            {
                // Same launch as DeviceRun.Start, except that standard input stays open for Show
                // to keep writing.
                var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
                { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
                foreach (var a in new[] { DeviceRun.DeviceDll, "--data", data })
                    start.ArgumentList.Add(a);
                process = Process.Start(start);
                process.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
                // Standard error is read and thrown away, so a full error pipe cannot stall the
                // device process.
                process.ErrorDataReceived += (s, e) => { };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }

            /// <summary>Runs the commands, then shows the screen until it holds the text (bounded); returns the last screen.</summary>
            public string Show(string text, params string[] commands)
            {
                foreach (var c in commands)
                    process.StandardInput.WriteLine(c);
                string screen = "";
                // Retries every 200 ms until the screen holds the text or 20 seconds pass; on
                // timeout the last screen goes back, maybe empty, and the caller's assertion
                // fails.
                for (var until = DateTime.UtcNow.AddSeconds(20); !screen.Contains(text) && DateTime.UtcNow < until; Thread.Sleep(200))
                {
                    int from;
                    // Marks where this round's output begins, so screens from earlier rounds
                    // cannot match.
                    lock (output) from = output.Length;
                    // An unknown command ends the answer to show.
                    process.StandardInput.WriteLine("show");
                    process.StandardInput.WriteLine("sync");
                    string answer = "";
                    // Polls every 50 ms until the reply to sync shows up, which means the show
                    // output before it is complete.
                    while (!answer.Contains("unknown command: sync") && DateTime.UtcNow < until)
                    {
                        Thread.Sleep(50);
                        lock (output) answer = output.ToString(from, output.Length - from);
                    }
                    var start = answer.LastIndexOf("> show\n");
                    // For output "> show\n# Sign In (AuthPage)\n> sync\nunknown command: sync",
                    // the screen is "> show\n# Sign In (AuthPage)".
                    screen = start < 0 ? "" : answer.Substring(start).Split("\n> sync")[0];
                }
                return screen;
            }

            public void Dispose()
            {
                // Closing standard input ends the device's command loop; the process tree is
                // killed only if it is still running after 30 seconds.
                process.StandardInput.Close();
                if (!process.WaitForExit(30_000))
                    process.Kill(true);
                process.Dispose();
            }
        }
    }
}
