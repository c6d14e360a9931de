/*
 * Covers the API framework's smaller paths. These are filter quoting, requests that fail before
 * any response, equality of resources without ids, the form string for an update, and reading
 * mixed objects back through ObjectDictionaryConverter. It also checks the routes used by delete,
 * redeploy and status history. The last test uses TestServer and SystemInfoJson from
 * FrameworkTests, brought in by the static using.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.Http.Client;
using NorneLin.Integrations.Framework.Serialization.Json;
using Xunit;
using static Locate.Tests.Framework.FrameworkTests;
using Task = System.Threading.Tasks.Task;
using ApiJsonSerializer = NorneLin.Integrations.Framework.API.Serializers.JsonSerializer;

namespace Locate.Tests.Framework
{
    public class FrameworkFindsTests
    {
        [Fact]
        public void FilterQuoteFailedRequestUnsavedResourceAndFullBodyAreHandled()
        {
            var convention = ApiCollectionConvention<Staff>.Default;
            convention.AddFilter(new ApiFilter("Name", ApiFilterComparisonOperators.Equals, "O'Brien"));
            // The property name becomes lowercase, and the apostrophe is doubled inside the
            // single-quoted value.
            Assert.Equal("name eq 'O''Brien'", convention.FilterString);

            // A task that has already failed; every response type built from it must report the
            // failure instead of throwing.
            var failed = Task.FromException<HttpClientResponse>(new HttpRequestException("Connection refused"));
            var serializer = new ApiJsonSerializer();
            foreach (var response in new BribeVexResponse[] { new BribeVexResponse(failed, serializer), new BribeVexDataResponse<Staff>(failed, serializer),
                new BribeVexDataListResponse<Staff>(failed, serializer), new BribeVexStreamResponse(failed, new Uri("http://127.0.0.1/a.pdf")) })
            {
                Assert.False(response.Success);
                // The exception comes wrapped as Task.Exception would wrap it, with the
                // HttpRequestException as its inner exception.
                Assert.IsType<HttpRequestException>(Assert.IsType<AggregateException>(response.Exception).InnerException);
            }

            // A resource without an id still equals itself, compares 0 with another unsaved one
            // and is found in a list.
            var unsaved = new Staff();
            Assert.True(unsaved.Equals(unsaved));
            Assert.Equal(0, unsaved.CompareTo(new Staff()));
            Assert.Contains(unsaved, new List<Staff> { unsaved });

            var risk = new PatientRiskDefinition("Falls", "FR");
            risk.ExternalReferences["mrn"] = "7";
            // Pairs come out prefixed with & and sorted by name, and external references take a
            // dotted external-references prefix.
            Assert.Equal("&external-references.mrn=7&name=Falls&short-name=FR", ((IUpdatable)risk).VariableString());
        }

        [Fact]
        public void ObjectDictionaryReadsBackListsArraysAndNullItems()
        {
            var converter = new ObjectDictionaryConverter();
            // The same converter writes and reads, so the list, array and typed-list shapes must
            // survive the round trip.
            var json = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                ["names"] = new List<object> { "a", null, 2 },
                ["codes"] = new[] { "x", "y" },
                ["counts"] = new List<int> { 1, 2 },
                ["room"] = "101"
            }, converter);
            var read = JsonConvert.DeserializeObject<Dictionary<string, object>>(json, converter);
            // Null items in an object list are kept in place.
            Assert.Equal(new List<object> { "a", null, 2 }, read["names"]);
            // A string array comes back as string[], not as a list.
            Assert.Equal(new[] { "x", "y" }, Assert.IsType<string[]>(read["codes"]));
            Assert.Equal(new List<int> { 1, 2 }, Assert.IsType<List<int>>(read["counts"]));
            Assert.Equal("101", read["room"]);
        }

        [Fact]
        public async Task DeleteRedeployAndStatusHistoryReachTheirRoutes()
        {
            // Answers system-info, so sign-in succeeds, and gives an empty list envelope for every
            // other request.
            using var server = new TestServer(r => r.Url.AbsolutePath.EndsWith("system-info.json") ? (200, SystemInfoJson)
                : (200, "{\"first-result\":0,\"limit\":0,\"total-count\":0,\"values\":[]}"));
            // These credentials match the ones TestServer accepts; any others get 401.
            using var connection = new ApiConnection(server.Url, "ann", "pw", out _);

            Assert.Equal(HttpStatusCode.OK, (await Application.DeleteByKey(connection, "LOCATE")).HttpCode);
            Assert.True((await new SnapIn(new byte[] { 1 }) { Id = "9" }.ReDeploy(connection)).Success);
            var date = new ApiDateTime(new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.Zero));
            Assert.True((await new PatientVisit { Id = "5" }.GetStatusChangeHistory(connection, date, date)).Success);

            Assert.Contains("POST /api/internal/rest/applications/by-key/LOCATE/delete.json", server.Requests);
            Assert.Contains("POST /api/2.0/rest/snap-ins/9/redeploy.json", server.Requests);
            // The status history request filters on the visit id and on an entered date no earlier
            // than the given start.
            Assert.Contains(server.Requests, x => x.StartsWith("GET /api/") && x.Contains("&filter=patient-visit eq '5' and entered ge "));
        }
    }
}
