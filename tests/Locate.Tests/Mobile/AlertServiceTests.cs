/*
 * Checks against the shared seeded server whether AlertService reports an alert as clearable for a
 * signed-in user. The result depends on the user's authorization and on whether the user is in or
 * under the location where the alert was raised.
 */
using Locate.Tests.Server;
using Mobile.Base;
using Mobile.Base.Models;
using Mobile.Locate;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace Locate.Tests.Mobile
{
    public class AlertServiceTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public AlertServiceTests(ServerFixture fixture) => this.fixture = fixture;

        // Seed: ann (authorization 12) is in Room 101, nick (33 only) in Room 201 on Floor 2;
        // alert 502 is raised on Floor 2, alert 500 in Room 101.
        [Theory]
        [InlineData("ann", "ann123", "502", true)]
        [InlineData("nick", "nick123", "502", true)]
        [InlineData("nick", "nick123", "500", false)]
        public async Task ClearAuthorizedByAuthorizationAndLocation(string user, string password, string alertId, bool expected)
        {
            var authService = new LocateAuthService();
            Assert.True(await authService.SignIn(fixture.Servers.ApiUrl, user, password));
            // The connection comes from the signed-in auth service and is disposed once the check
            // has run.
            using (var connection = authService.ApiConnection)
            {
                var convention = ApiCollectionConvention<Alert>.Default;
                // The ids are sent as given rather than encoded, so the seeded ids load directly.
                convention.UseEncodedIds = false;
                var alert = (await ResourceBasic.Load<Alert>(connection, alertId, convention)).Data;

                // The alert is wrapped in an AlertDetail before being checked.
                Assert.Equal(expected, await new AlertService(null, authService).GetClearAuthorized(new AlertDetail(alert)));
            }
        }
    }
}
