/*
 * Exercises the API framework against canned JSON and a loopback HTTP server. TestServer answers
 * each request through a handler and records the method and URL, so tests can assert the exact
 * requests sent, including sign-in probes. The tests cover deserialization of hyphenated resources
 * and list envelopes, culture-independent dates, paged loading with a query convention, failure on
 * a closed port and restarting an event queue the server no longer knows.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.API.Serializers;
using NorneLin.Integrations.Framework.Http.Client;
using NorneLin.Integrations.Framework.Processes;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace Locate.Tests.Framework
{
    public class FrameworkTests
    {
        /// <summary>
        /// Version 5.5.0 with build 100; sign-in reads it as Version 5.5.0.100.
        /// </summary>
        internal const string SystemInfoJson = "{\"element-type\":\"system-info\",\"uri\":\"/api/internal/rest/system-info\",\"platform-version\":\"5.5.0\",\"platform-build\":\"100\"}";

        static string StaffJson(int id) => $"{{\"element-type\":\"staff\",\"id\":\"{id}\",\"uri\":\"/api/2.0/rest/staff/{id}\",\"name\":\"Staff {id}\"}}";

        /// <summary>
        /// Binding to port 0 lets the system pick a free port, and stopping the listener releases
        /// it again. The closed-port test relies on nothing listening there afterwards.
        /// </summary>
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Loopback HTTP server answering through a handler; records "METHOD unescaped-url auth".</summary>
        internal sealed class TestServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
            /// <summary>
            /// Each server gets its own port when it is constructed.
            /// </summary>
            public readonly string Url = $"http://127.0.0.1:{FreePort()}";

            public TestServer(Func<HttpListenerRequest, (int, string)> handle)
            {
                // HttpListener prefixes must end in a slash.
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                Task.Run(async () =>
                {
                    // Closing the listener makes GetContextAsync throw; the catch swallows that,
                    // and IsListening then ends the loop.
                    while (listener.IsListening)
                    {
                        try
                        {
                            var ctx = await listener.GetContextAsync();
                            // Recorded before the credential check, so requests rejected with 401
                            // appear too; unescaping lets expected strings use plain spaces and
                            // quotes.
                            Requests.Enqueue($"{ctx.Request.HttpMethod} {Uri.UnescapeDataString(ctx.Request.RawUrl)}");
                            // Only Basic ann:pw reaches the handler; anything else gets 401 with
                            // an empty body.
                            var (code, body) = ctx.Request.Headers["Authorization"] == "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann:pw"))
                                ? handle(ctx.Request) : (401, "");
                            ctx.Response.StatusCode = code;
                            ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                            ctx.Response.Close();
                        }
                        catch (Exception) { }
                    }
                });
            }

            public void Dispose() => listener.Close();
        }

        [Fact]
        public void HyphenatedResourceBecomesSubclassesWithNestedResourcesAndLists()
        {
            var json = "{\"element-type\":\"staff\",\"id\":\"12\",\"uri\":\"/api/2.0/rest/staff/12\",\"name\":\"Ann\",\"hidden\":false," +
                "\"current-location\":{\"uri\":\"/api/2.0/rest/locations/5\",\"id\":\"5\",\"name\":\"Room 5\"}," +
                "\"security-roles\":{\"total-count\":1,\"values\":[{\"element-type\":\"security-role\",\"id\":\"3\",\"authorizations\":[{\"element-type\":\"authorization\",\"id\":\"33\"}]}]}," +
                "\"external-references\":{\"vocera-user-id\":\"ann\"}}";
            // element-type picks Staff; the nested location and the role inside the security-roles
            // envelope still come out typed.
            var staff = Assert.IsType<Staff>(new JsonSerializer().GetResource(json));
            Assert.Equal(("12", "Ann", false), (staff.Id, staff.Name, staff.Hidden));
            Assert.Equal("Room 5", Assert.IsType<Location>(staff.CurrentLocation).Name);
            Assert.Equal("33", Assert.IsType<SecurityRole>(Assert.Single(staff.SecurityRoles)).Authorizations.Single().Id);
            // External reference keys are looked up case-insensitively: "VOCERA-USER-ID" finds
            // "vocera-user-id".
            Assert.Equal("ann", staff.ExternalReferences["VOCERA-USER-ID"]);
            // Without an element-type, no resource class can be chosen and conversion throws.
            Assert.Throws<NorneLin.Integrations.Framework.Serialization.Json.JsonConversionException>(() => new JsonSerializer().GetResource("{\"id\":\"1\"}"));
        }

        [Fact]
        public void ListEnvelopeFillsDataListResponse()
        {
            // Wraps the JSON in an already-completed 200 response.
            static BribeVexDataListResponse<Entity> Parse(string json) => new BribeVexDataListResponse<Entity>(
                Task.FromResult(new HttpClientResponse { HttpCode = HttpStatusCode.OK, Content = Encoding.UTF8.GetBytes(json) }), new JsonSerializer());
            var page = Parse("{\"first-result\":1000,\"limit\":1000,\"total-count\":1002,\"values\":[" + StaffJson(1) +
                ",{\"element-type\":\"equipment\",\"id\":\"2\",\"uri\":\"/api/2.0/rest/equipment/2\"}]}");
            Assert.Equal((1000, 1002, 1000), (page.FirstResult, page.TotalCount, page.ResponseLimit));
            Assert.IsType<Staff>(page.Data[0]);
            Assert.IsType<Equipment>(page.Data[1]);
            // A count-only query with limit 0 still succeeds, giving the total and no data.
            var count = Parse("{\"first-result\":0,\"limit\":0,\"total-count\":4,\"values\":[]}");
            Assert.True(count.Success);
            Assert.Equal((4, 0), (count.TotalCount, count.Data.Count));
        }

        [Fact]
        public void ApiDateTimeReadAndWrittenBackInAnyCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // fi-FI writes dates and decimals differently, so both parsing and writing must ignore
            // the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
            try
            {
                var serializer = new JsonSerializer();
                var info = (SystemInfo)serializer.GetResource("{\"element-type\":\"system-info\",\"server-current-date\":\"2024-01-02T03:04:05.678+02:00\"}");
                Assert.Equal(new DateTimeOffset(2024, 1, 2, 3, 4, 5, 678, TimeSpan.FromHours(2)), info.ServerCurrentDate.DateTimeOffset);
                Assert.Contains("\"server-current-date\":\"2024-01-02T03:04:05.678+02:00\"", serializer.SerializeResource(info));
                Assert.Equal(info.ServerCurrentDate.DateTimeOffset, new ApiDateTime(info.ServerCurrentDate.ToString()).DateTimeOffset);
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leave fi-FI set for later
                // tests on this thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task SignInThenLoadAllSendsConventionAndPages()
        {
            // first-result=0 gets items 1 and 2 of 3, and any other offset gets item 3.
            using var server = new TestServer(r => r.Url.AbsolutePath.EndsWith("system-info.json") ? (200, SystemInfoJson)
                : r.QueryString["first-result"] == "0" ? (200, $"{{\"first-result\":0,\"limit\":2,\"total-count\":3,\"values\":[{StaffJson(1)},{StaffJson(2)}]}}")
                : (200, $"{{\"first-result\":2,\"limit\":2,\"total-count\":3,\"values\":[{StaffJson(3)}]}}"));
            Assert.True(await ApiConnection.IsSiteUp(server.Url));
            // Wrong password: the 401 sets unauthenticated, and the connection is disposed right
            // away.
            new ApiConnection(server.Url + "/", "ann", "wrong", out bool unauthenticated).Dispose();
            Assert.True(unauthenticated);

            using var connection = new ApiConnection(server.Url + "/", "ann", "pw", out unauthenticated);
            Assert.False(unauthenticated);
            Assert.Equal(new Version(5, 5, 0, 100), connection.GetBribeVexVersion());
            // Page size 2 with 3 items means two GETs, at offsets 0 and 2; with encoded ids off,
            // the query asks for id-encoding=long.
            var convention = new ApiCollectionConvention<Staff>(new ApiSort(ApiSortDirections.DESC, "Name"), -1) { PageSize = 2, UseEncodedIds = false };
            // The dotted property path becomes the hyphenated current-location.name in the filter.
            convention.AddFilter(new ApiFilter("CurrentLocation.Name", ApiFilterComparisonOperators.Equals, "Room 5"));
            convention.SetSelectFields("Name", "current-location.name");
            var pages = 0;
            connection.PageRetrieved += (s, e) => pages++;
            var response = await Resource.LoadAll(connection, convention);
            Assert.Equal(new[] { "1", "2", "3" }, response.Data.Select(x => x.Id));
            // Two pages are fetched, but the event is counted once.
            Assert.Equal(1, pages);
            var query = "&filter=current-location.name eq 'Room 5'&select=name,current-location.name&id-encoding=long&word-separator=Hyphen";
            // The three system-info GETs come from IsSiteUp, the failed sign-in and the successful
            // one, in that order.
            Assert.Equal(new[] { "GET /api/internal/rest/system-info.json", "GET /api/internal/rest/system-info.json", "GET /api/internal/rest/system-info.json",
                "GET /api/2.0/rest/staff.json?sort=name desc&first-result=0&limit=2" + query,
                "GET /api/2.0/rest/staff.json?sort=name desc&first-result=2&limit=2" + query }, server.Requests);
        }

        [Fact]
        public async Task ClosedPortCompletesWithExceptionInsteadOfHanging()
        {
            var url = $"http://127.0.0.1:{FreePort()}";
            using var client = new HttpTaskClient();
            // The port had its listener stopped, so the connection is refused.
            var get = client.Get(url + "/x");
            // The request must finish within 10 seconds rather than hang.
            Assert.Same(get, await Task.WhenAny(get, Task.Delay(10000)));
            var response = await get;
            Assert.NotNull(response.Exception);
            // No HTTP status was received, so the code stays 0.
            Assert.Equal(0, (int)response.HttpCode);
            Assert.False(await ApiConnection.IsSiteUp(url));
            // Unlike the wrong-password case, an unreachable server makes the constructor throw.
            Assert.Throws<ApiException>(() => new ApiConnection(url, "ann", "pw", out _));
        }

        [Fact]
        public async Task TerminatedEventQueueIsRestarted()
        {
            var queues = 0;
            using var server = new TestServer(r => r.Url.AbsolutePath.EndsWith("system-info.json") ? (200, SystemInfoJson)
                : r.HttpMethod == "POST" ? (200, $"{{\"updated-resources\":[{{\"element-type\":\"event-queue\",\"id\":\"Q{Interlocked.Increment(ref queues)}\"}}]}}")
                : r.Url.AbsolutePath.EndsWith("Q1.json") ? (404, "") : (200, "{\"values\":[]}"));
            using var connection = new ApiConnection(server.Url, "ann", "pw", out _);
            using var manager = new EventQueueManager();
            manager.Start();
            // A one-second long poll keeps each round short enough to see the restart quickly.
            var queue = manager.CreateQueue(connection, "", longPollingSeconds: 1);
            manager.RegisterQueue("alerts", queue, e => { });
            // Waits up to 100 × 50 ms = 5 seconds for the manager to swap in the replacement
            // queue.
            for (int i = 0; i < 100 && queue.Id != "Q2"; i++) await Task.Delay(50);
            Assert.Equal("Q2", queue.Id);
            Assert.Contains("POST /api/2.0/rest/events/queue.json", server.Requests);
        }
    }
}
