/*
 * Captures the raw request bodies that the framework's write calls send, by pointing an
 * ApiConnection at a loopback test server. The server's handler queues the body of every request
 * except system-info. Each test triggers one write through Body or Form, which awaits the write's
 * success and then dequeues the body it produced, either as raw text or parsed into form fields.
 * The cases cover unset optional fields, reserved characters inside values, numbers under a
 * comma-decimal culture and a key repeated once per recipient. The last test instead checks which
 * IoC container listeners hear a registration.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.IoC;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace Locate.Tests.Framework
{
    /// <summary>The form bodies that writes send, as a loopback server reads them.</summary>
    public class ResourceBodyTests : IDisposable
    {
        /// <summary>
        /// Concurrent because the server handler fills it on another thread than the test reads it;
        /// each test awaits one write before the next, so bodies come out in write order.
        /// </summary>
        readonly ConcurrentQueue<string> bodies = new ConcurrentQueue<string>();
        readonly FrameworkTests.TestServer server;
        readonly ApiConnection connection;

        public ResourceBodyTests()
        {
            // System-info requests get canned JSON and are never queued, so the queue holds only
            // write bodies; every other request is answered 200 with an empty JSON object.
            server = new FrameworkTests.TestServer(r =>
            {
                if (r.Url.AbsolutePath.EndsWith("system-info.json")) return (200, FrameworkTests.SystemInfoJson);
                bodies.Enqueue(new StreamReader(r.InputStream).ReadToEnd());
                return (200, "{}");
            });
            // The handler answers every request with 200, so the rejected flag is not checked.
            connection = new ApiConnection(server.Url, "ann", "pw", out _);
        }

        public void Dispose()
        {
            connection.Dispose();
            server.Dispose();
        }

        /// <summary>
        /// A write that reached the server without leaving a body in the queue fails the second
        /// assertion rather than returning null.
        /// </summary>
        async Task<string> Body(Task<BribeVexResponse> send)
        {
            Assert.True((await send).Success);
            Assert.True(bodies.TryDequeue(out var body));
            return body;
        }

        /// <summary>
        /// ParseQueryString decodes percent-encoding, so an icon value sent as "Food+%26+drink"
        /// reads back as "Food &amp; drink"; had the ampersand gone out raw, " drink" would have
        /// become a separate key and the icon value would be cut short.
        /// </summary>
        async Task<NameValueCollection> Form(Task<BribeVexResponse> send) => HttpUtility.ParseQueryString(await Body(send));

        [Fact]
        public async Task UpdatesSendUnsetOptionalFieldsEmpty()
        {
            // A field named in Update but never set is still sent, as its key with an empty value;
            // the property name becomes a lowercase form key, so "Notes" gives "notes=".
            Assert.Equal("notes=", await Body(new Equipment { Id = "7" }.Update(connection, "Notes")));
            // Several named fields are joined with "&" in the order they were passed.
            Assert.Equal("email=&sensor=", await Body(new FamilyContact { Id = "8" }.Update(connection, "Email", "Sensor")));
            Assert.Equal("description=", await Body(new Group { Id = "9" }.Update(connection, "Description")));
            // With no field names given, only the name field is sent here.
            Assert.Equal("name=Admin", await Body(new Application { Id = "10", Name = "Admin" }.Update(connection)));
        }

        [Fact]
        public async Task ReservedCharactersStayInTheirField()
        {
            // The colour and icon values carry "#" and "&", which both need encoding in a form
            // body.
            var milestone = new Milestone("Triage", 1, "T", new WorkFlowApplication { Id = "4" }) { Id = "11", Color = "#FF8800", Icon = "Food & drink" };
            var form = await Form(milestone.Add(connection));
            Assert.Equal(("#FF8800", "Food & drink"), (form["color"], form["icon"]));
            // The same values must survive an Update that names those fields, not only the Add.
            form = await Form(milestone.Update(connection, "Color", "Icon"));
            Assert.Equal(("#FF8800", "Food & drink"), (form["color"], form["icon"]));

            var rule = new RuleDescription(new Location { Id = "5" }, "Smoke", new RuleDefinition { Id = "6" },
                new BribeVexList<RuleDescriptionAttribute> { new RuleDescriptionAttribute("message", "Smoke & fire") }, new RuleType { Id = "7" });
            // Nested attributes are flattened into dotted keys: the collection key, then the
            // attribute's name.
            Assert.Equal("Smoke & fire", (await Form(rule.Add(connection)))["rule-description-attributes.message"]);

            var pump = new Equipment { Id = "7" };
            pump.Attributes.Add(new ResourceAttribute("custom", "note", "Ward 3 & 4"));
            // Both parts of a resource attribute appear in the key, giving
            // "attributes.custom.note".
            Assert.Equal("Ward 3 & 4", (await Form(pump.Update(connection, "Attributes")))["attributes.custom.note"]);
        }

        [Fact]
        public async Task NumbersAreSentInvariantUnderAnyCulture()
        {
            // The culture is saved and restored in finally, so later tests on this thread see the
            // original.
            var culture = CultureInfo.CurrentCulture;
            // fi-FI writes decimals with a comma, so culture-sensitive formatting would send
            // "1234,5" instead of "1234.5".
            CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
            try
            {
                var pump = new Equipment("Pump", new EquipmentStatus { Id = "1" }, new EquipmentType { Id = "2" }, new EquipmentServiceStatus { Id = "3" }, "P") { AnnualValue = 1234.5m };
                Assert.Equal("1234.5", (await Form(pump.Add(connection)))["annual-value"]);
                // Move addresses the resource by id, so one is set after the Add.
                pump.Id = "7";
                // The two null arguments leave no keys in the body; the instance Move and the
                // static MoveById must produce the identical body.
                Assert.Equal("map=3&x-position=1.5&y-position=2.25", await Body(pump.Move(connection, null, null, "3", 1.5f, 2.25f)));
                Assert.Equal("map=3&x-position=1.5&y-position=2.25", await Body(Resource.MoveById<Equipment>(connection, "7", null, null, "3", 1.5f, 2.25f)));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task MessageWithAttachmentReachesEveryRecipient()
        {
            var message = new MessageProperties("Fire drill at 3", Encoding.UTF8.GetBytes("plan"), "Plan");
            message.ToStaff.Add(new Staff { Id = "1" });
            message.ToStaff.Add(new Staff { Id = "2" });
            // Splitting on "to-staff" yields three pieces only if the key appears exactly twice,
            // once per staff recipient, while an attachment is also sent.
            Assert.Equal(3, (await Body(Message.Create(connection, message))).Split("to-staff").Length);
        }

        /// <summary>
        /// Records notifications in call order: "+" for each registration, "-" for each
        /// unregistration.
        /// </summary>
        class Listener : IContainerListener
        {
            public string Log = "";
            public void Registered(object impl) => Log += "+";
            public void UnRegistered(object impl) => Log += "-";
        }

        /// <summary>
        /// Derives from Listener, so a container that notified by base type as well would also
        /// write to this log.
        /// </summary>
        class OtherListener : Listener { }

        [Fact]
        public void ContainerNotifiesOnlyTheTypesListeners()
        {
            var listener = new Listener();
            var other = new OtherListener();
            // Container.Instance is shared by every test; the finally block removes both listeners
            // so they do not hear other tests' registrations.
            Container.Instance.RegisterListener<Listener>(listener);
            Container.Instance.RegisterListener<OtherListener>(other);
            try
            {
                var instance = new Listener();
                Container.Instance.Register(instance);
                Container.Instance.UnRegister(instance);
                // Only the listener registered under the instance's own type hears the register
                // and unregister; the derived-type listener hears nothing.
                Assert.Equal(("+-", ""), (listener.Log, other.Log));
            }
            finally
            {
                Container.Instance.UnRegisterListener<Listener>(listener);
                Container.Instance.UnRegisterListener<OtherListener>(other);
            }
        }
    }
}
