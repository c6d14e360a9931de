using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A replacement tag attached to a message.
    /// </summary>
    [Serializable]
    [ElementType("replacement-tag")]
    public class ReplacementTag : Resource
    {
        /// <summary>
        /// The default message that is displayed for this tag.
        /// </summary>
        [FieldName("default-message")]
        public string DefaultMessage { get; protected set; }

        /// <summary>
        /// The description of this tag.
        /// </summary>
        [FieldName("description")]
        public string Description { get; protected set; }

        /// <summary>
        /// The name of this tag.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// The regular expression used to validate if this tag is used correctly.
        /// </summary>
        [FieldName("regex")]
        public string Regex { get; protected set; }

        /// <summary>
        /// Relative path segment for this resource type.
        /// </summary>
        internal static string Path { get { return "replacement-tags"; } }

        /// <summary>
        /// Always points at the internal API, whatever server version is passed.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }
    }
}
