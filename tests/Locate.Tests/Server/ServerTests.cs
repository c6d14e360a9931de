/*
 * Runs the framework's client classes against a seeded server set that ServerFixture starts once
 * per test class and disposes at the end. Each test opens its own connection as the seeded user
 * and checks one job. The jobs are sign-in and reachability, paged filtered loading, add, update
 * and delete, binary upload and download, and event queues that deliver a write's event and keep
 * working after a queue is closed. All tests share one server, so the event tests filter on
 * department names no other test writes.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using BribeVexServer;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Events;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.Processes;
using Xunit;

namespace Locate.Tests.Server
{
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// The log callback drops every line.
        /// </summary>
        public Servers Servers { get; } = Servers.Start(log: _ => { });
        /// <summary>
        /// Each call returns a new connection that the caller must dispose; the rejected flag is
        /// discarded.
        /// </summary>
        public ApiConnection Connect() => new ApiConnection(Servers.ApiUrl, "ann", "ann123", out _);
        public void Dispose() => Servers.Dispose();
    }

    /// <summary>The framework's jobs against the server stand-in, driven through ApiConnection as the app drives it.</summary>
    public class ServerTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Upper bound on waiting for an event or a restart; queues long-poll for 2 seconds, so
        /// several polls fit inside it.
        /// </summary>
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);
        readonly ServerFixture fixture;

        public ServerTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public async Task SignInChecksPasswordAndIsSiteUpSeesDeadAddress()
        {
            // Both connections use the same user, so only the wrong password can set the rejected
            // flag.
            using (var good = new ApiConnection(fixture.Servers.ApiUrl, "ann", "ann123", out bool goodRejected))
            using (new ApiConnection(fixture.Servers.ApiUrl, "ann", "wrong", out bool badRejected))
            {
                Assert.False(goodRejected);
                Assert.True(badRejected);
                Assert.Equal(new Version(5, 5, 0, 100), good.GetBribeVexVersion());
                // Loads a single staff record with only its name selected.
                Assert.Equal("Ann Admin", (await Staff.LoadByRequest(good, new ApiCollectionConvention<Staff>(ApiSort.None, 1) { SelectString = "name" })).Data.Name);
            }
            Assert.True(await ApiConnection.IsSiteUp(fixture.Servers.ApiUrl));
            // Port 0 lets the OS pick a free port; once the listener stops, nothing listens there,
            // so IsSiteUp must report false for that address.
            var unused = new TcpListener(IPAddress.Loopback, 0);
            unused.Start();
            var deadUrl = $"http://127.0.0.1:{((IPEndPoint)unused.LocalEndpoint).Port}";
            unused.Stop();
            Assert.False(await ApiConnection.IsSiteUp(deadUrl));
        }

        [Fact]
        public async Task FilteredSortedListIsLoadedPageByPage()
        {
            using (var connection = fixture.Connect())
            {
                int pages = 0;
                // Counts each PageRetrieved event raised while LoadAll pages through the results.
                connection.PageRetrieved += (s, e) => pages++;
                // Sorted descending by name, three per page; the filter keeps only entities with
                // sensors whose status is not hidden from the UI.
                var convention = new ApiCollectionConvention<Entity>(new ApiSort(ApiSortDirections.Descending, "Name"), -1, "0")
                {
                    PageSize = 3,
                    FilterString = "sensors.total-count gt '0' and status.hideFromUi ne 'true'",
                    SelectString = "id,name,elementType",
                    UseEncodedIds = false
                };
                var response = await Resource.LoadAll<Entity>(connection, convention);

                Assert.True(response.Success);
                Assert.Equal(12, response.TotalCount);
                Assert.Equal(3, pages);
                var names = response.Data.Select(x => x.Name).ToList();
                // The names must already be in case-insensitive descending order, so the sort
                // holds across page boundaries.
                Assert.Equal(names.OrderByDescending(x => x, StringComparer.OrdinalIgnoreCase), names);
                Assert.DoesNotContain("Retired Pump", names);
                // Mixed kinds come back as their concrete types.
                Assert.Contains(response.Data, x => x is Staff);
                Assert.Contains(response.Data, x => x is PatientVisit);
            }
        }

        [Fact]
        public async Task ResourceIsAddedUpdatedAndDeleted()
        {
            using (var connection = fixture.Connect())
            {
                var department = new Department("Round trip");
                // Add assigns the Id that the following update, load and delete use.
                Assert.True((await department.Add(connection)).Success);
                department.Description = "changed";
                Assert.True((await department.Update(connection, nameof(Department.Description))).Success);
                Assert.Equal("changed", (await ResourceBasic.Load<Department>(connection, department.Id)).Data.Description);

                // An empty name is refused with 400, which the test reads from the response's
                // HttpCode.
                var rejected = await Resource.UpdateById<Department>(connection, department.Id, new System.Collections.Generic.List<Tuple<string, object>> { Tuple.Create("Name", (object)"") });
                Assert.Equal(HttpStatusCode.BadRequest, rejected.HttpCode);

                Assert.True((await department.Delete(connection)).Success);
                // After the delete, loading the same id gives 404.
                Assert.Equal(HttpStatusCode.NotFound, (await ResourceBasic.Load<Department>(connection, department.Id)).HttpCode);
            }
        }

        [Fact]
        public async Task BinaryDataIsUploadedThenDownloaded()
        {
            using (var connection = fixture.Connect())
            {
                // The embedded NUL byte checks that the content round-trips as bytes, not as text.
                var bytes = Encoding.UTF8.GetBytes("binary \0 round trip");
                var upload = new BinaryData("trip.bin", "application/octet-stream", bytes);
                Assert.True((await upload.Add(connection)).Success);
                // Downloads over plain HTTP from the resource's REST URL plus
                // "binary-data/{id}.data".
                var download = await connection.HttpClient.Get($"{connection.RestUrl(typeof(BinaryData))}binary-data/{upload.Id}.data");
                Assert.Equal(bytes, download.Content);
            }
        }

        [Fact]
        public async Task EventQueueListenerReceivesEventOfWrite()
        {
            using (var connection = fixture.Connect())
            using (var manager = new EventQueueManager())
            {
                // Lets the test wait, with a timeout, for the listener callback running on another
                // thread.
                var events = new BlockingCollection<BribevexEvent>();
                manager.Start();
                // Only departments named "Heard" match, so the "Not heard" department added first
                // must not yield an event, and the first event taken must belong to the second
                // department.
                var queue = manager.CreateQueue(connection, "this.element-type eq 'department' and name eq 'Heard'", longPollingSeconds: 2);
                manager.RegisterQueue("test", queue, e => e.Events.ForEach(events.Add));

                await new Department("Not heard").Add(connection);
                var department = new Department("Heard");
                await department.Add(connection);

                // TryTake returns false if no event arrives within Wait.
                Assert.True(events.TryTake(out var ev, Wait));
                Assert.Equal("created", ev.EventType);
                Assert.Equal(department.Id, ev.EventResource.Id);
                Assert.IsType<Department>(ev.EventResource);
            }
        }

        [Fact]
        public async Task QueueEndedWith404IsRestartedByManager()
        {
            using (var connection = fixture.Connect())
            using (var manager = new EventQueueManager())
            {
                // Captures the first restart; TrySetResult ignores any later ones.
                var restarted = new TaskCompletionSource<QueueRestartedEventArgs>();
                var events = new BlockingCollection<BribevexEvent>();
                manager.Start();
                var queue = manager.CreateQueue(connection, "this.element-type eq 'department' and name eq 'After restart'", longPollingSeconds: 2);
                queue.OnQueueRestarted += (s, e) => restarted.TrySetResult(e);
                manager.RegisterQueue("test", queue, e => e.Events.ForEach(events.Add));

                // Closing the queue must make the manager replace it with a queue that has a new
                // id.
                await queue.Close();
                // WaitAsync throws a TimeoutException if no restart arrives within Wait.
                var args = await restarted.Task.WaitAsync(Wait);
                Assert.NotEqual(args.OldId, args.NewId);

                // A write after the restart checks that events still reach the callback registered
                // under "test".
                await new Department("After restart").Add(connection);
                Assert.True(events.TryTake(out var ev, Wait));
                Assert.Equal("created", ev.EventType);
            }
        }
    }
}
