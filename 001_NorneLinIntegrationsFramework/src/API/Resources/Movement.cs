/*
 * Abstract base for a stay at a location, with entered and exited times. Its setters are
 * protected, so only derived types assign them.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable()]
    public abstract class Movement : Resource
    {
        [FieldName("entered")]
        public ApiDateTime EnteredDateTime { get; protected set; }

        [FieldName("exited")]
        public ApiDateTime ExitedDateTime { get; protected set; }

        [FieldName("location")]
        public Location Location { get; protected set; }
    }
}
