using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query the Primary Types of BribeVex. These are allowed types to assign to Staff Types.
    /// </summary>
    [Serializable]
    [ElementType("staff-primary-type")]
    public class StaffPrimaryType : Resource
    {
        /// <summary>
        /// The name given to allow locating resources by name
        /// </summary>
        [FieldName("name")]
        public string Name
        {
            // Read-only to callers. Primary types are looked up by name, not created through this
            // class.
            get;
            protected set;
        }

        internal static new string Path
        {
            // Hides the base Path, so primary types are listed at their own segment.
            get { return "staff-primary-types"; }
        }

        /// <summary>
        /// The API Version to use to interact with this resource
        /// </summary>
        public override string GetApiVersion(System.Version bribeVexVersion)
        {
            // Always "internal", regardless of the platform version passed in.
            return "internal";
        }

        /// <summary>
        /// This is only here to support Newtonsoft deserialization. Should not be used elsewhere.
        /// </summary>
        protected StaffPrimaryType() : base()
        {

        }
    }
}
