using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace Locate.Tests.Framework
{
    /// <summary>The form bodies that writes send, as a loopback server reads them.</summary>
    public class ResourceBodyTests : IDisposable
    {
        readonly ConcurrentQueue<string> bodies = new ConcurrentQueue<string>();
        readonly FrameworkTests.TestServer server;
        readonly ApiConnection connection;

        public ResourceBodyTests()
        {
            server = new FrameworkTests.TestServer(r =>
            {
                if (r.Url.AbsolutePath.EndsWith("system-info.json")) return (200, FrameworkTests.SystemInfoJson);
                bodies.Enqueue(new StreamReader(r.InputStream).ReadToEnd());
                return (200, "{}");
            });
            connection = new ApiConnection(server.Url, "ann", "pw", out _);
        }

        public void Dispose()
        {
            connection.Dispose();
            server.Dispose();
        }

        async Task<string> Body(Task<BribeVexResponse> send)
        {
            Assert.True((await send).Success);
            Assert.True(bodies.TryDequeue(out var body));
            return body;
        }

        [Fact]
        public async Task UpdatesSendUnsetOptionalFieldsEmpty()
        {
            Assert.Equal("notes=", await Body(new Equipment { Id = "7" }.Update(connection, "Notes")));
            Assert.Equal("email=&sensor=", await Body(new FamilyContact { Id = "8" }.Update(connection, "Email", "Sensor")));
            Assert.Equal("description=", await Body(new Group { Id = "9" }.Update(connection, "Description")));
            Assert.Equal("name=Admin", await Body(new Application { Id = "10", Name = "Admin" }.Update(connection)));
        }
    }
}
