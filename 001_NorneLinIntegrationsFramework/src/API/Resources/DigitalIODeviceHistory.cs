/*
 * Records one on or off reading of a digital I/O device at a point in time; it is read-only and
 * lives under the history/digital-io-devices path.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("digital-io-device-history")]
    public class DigitalIODeviceHistory : Resource
    {
        [FieldName("device")]
        public DigitalIODevice Device { get; protected set; }

        [FieldName("on")]
        public bool? IsOn { get; protected set; }

        [FieldName("time")]
        public ApiDateTime Time { get; protected set; }

        protected DigitalIODeviceHistory()
        {
        }

        internal static string Path { get { return "history/digital-io-devices"; } }

        /// <summary>
        /// Exposes the internal API version as a static value rather than through a GetApiVersion
        /// override.
        /// </summary>
        internal static string Version { get { return "internal"; } }
    }
}
