/*
 * Describes a kind of digital I/O device with a required name and a required direction. Both are
 * read-only to callers, and the internal API version is reported regardless of the version passed.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("digital-io-device-type")]
    public class DigitalIODeviceType : Resource
    {
        [RequiredField]
        [FieldName("direction")]
        public DigitalIOControlDirection Direction { get; protected set; }

        [RequiredField]
        [FieldName("name")]
        public string Name { get; protected set; }

        protected DigitalIODeviceType()
        {
        }

        internal static string Path { get { return "digital-io-device-types"; } }

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        /// <summary>
        /// Returns Name, which is null on an instance not yet filled.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
