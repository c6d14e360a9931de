using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The gender resource.
    /// </summary>
    [Serializable]
    [ElementType("gender")]
    public class Gender : Resource
    {
        #region Contructor(s)

        /// <summary>
        /// The base constructor for <see cref="Gender"/>.
        /// </summary>
        public Gender()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of the gender.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// A shortened form of the name.
        /// </summary>
        [FieldName("short-name")]
        public string ShortName { get; protected set; }

        #endregion

        #region Static Resources

        /// <summary>
        /// The male gender.
        /// </summary>
        [StaticResource("Male")]
        public static Gender Male { get; internal set; }

        /// <summary>
        /// The female gender.
        /// </summary>
        [StaticResource("Female")]
        public static Gender Female { get; internal set; }

        /// <summary>
        /// The other gender.
        /// </summary>
        [StaticResource("Other")]
        public static Gender Other { get; internal set; }

        /// <summary>
        /// The unknown gender.
        /// </summary>
        [StaticResource("Unknown")]
        public static Gender Unknown { get; internal set; }

        #endregion

        #region Protected/Internal Region

        /// <summary>
        /// Genders are served under "genders" on the internal API, so GetApiVersion below always
        /// answers "internal" whatever the server version.
        /// </summary>
        internal new static string Path => "genders";

        /// <inheritdoc />
        public override string GetApiVersion(Version bribeVexVersion)
        {
            // The same for every server version, so bribeVexVersion is not read.
            return "internal";
        }

        #endregion
    }
}
