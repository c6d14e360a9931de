/*
 * Names the direction of a digital I/O device type and offers two predefined values, whose Id is
 * the wire key and whose Name is the display text. The type always reports the internal API
 * version.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("digital-io-control-direction")]
    public class DigitalIOControlDirection : Resource
    {
        [FieldName("name")]
        public string Name { get; protected set; }

        internal static string Path { get { return "digital-io-control-directions"; } }

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        /// <summary>
        /// Expression-bodied, so each read builds a new object; two reads are never the same
        /// reference, so compare by Id instead.
        /// </summary>
        public static DigitalIOControlDirection Control => new DigitalIOControlDirection { Id = "control", Name = "Control" };

        public static DigitalIOControlDirection Sense => new DigitalIOControlDirection { Id = "sense", Name = "Sense" };

        public override string ToString()
        {
            return Name;
        }
    }
}
