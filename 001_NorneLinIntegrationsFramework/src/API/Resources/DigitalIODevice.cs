/*
 * Represents a digital I/O device that callers can read but not edit, since every property has a
 * protected setter. Its only calls switch the device on or off. Both switch methods post an empty
 * body to the device's by-id URL, adding an "/on" or "/off" suffix and the serializer's extension.
 * Both use this object's Id, so the object must carry one first.
 */
using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("digital-io-device")]
    public class DigitalIODevice : Resource
    {
        [FieldName("connector-server")]
        public ConnectorServer ConnectorServer { get; protected set; }

        [FieldName("device-id")]
        public string DeviceId { get; protected set; }

        [FieldName("on")]
        public bool? IsOn { get; protected set; }

        [FieldName("selected-locations")]
        public BribeVexList<Location> SelectedLocations { get; protected set; }

        [FieldName("type")]
        public DigitalIODeviceType Type { get; protected set; }

        /// <summary>
        /// The list is created empty so SelectedLocations is never null after construction.
        /// </summary>
        protected DigitalIODevice()
        {
            SelectedLocations = new BribeVexList<Location>();
        }

        internal static string Path { get { return "digital-io-devices"; } }

        /// <summary>
        /// Returns "internal" whatever version is passed in.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        [ApiMethod("/api/internal/rest/digital-io-devices/{id:\\w+}/off", ApiRequestType.Post)]
        public Task<BribeVexResponse> TurnOff(IApiConnection connection)
        {
            // An empty body is sent; the command is carried by the URL suffix alone.
            return connection.Post(string.Format("{0}/off.{1}", connection.CreateByIdUrl<DigitalIODevice>(Id), connection.Serializer.Extension), string.Empty);
        }

        [ApiMethod("/api/internal/rest/digital-io-devices/{id:\\w+}/on", ApiRequestType.Post)]
        public Task<BribeVexResponse> TurnOn(IApiConnection connection)
        {
            return connection.Post(string.Format("{0}/on.{1}", connection.CreateByIdUrl<DigitalIODevice>(Id), connection.Serializer.Extension), string.Empty);
        }

        public override string ToString()
        {
            return DeviceId;
        }
    }
}
