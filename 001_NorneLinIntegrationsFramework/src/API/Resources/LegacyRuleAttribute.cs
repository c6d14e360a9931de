using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The legacy rule attribute resource.
    /// </summary>
    [Serializable]
    [ElementType("legacy-rule-attribute")]
    [Obsolete("Removed in BribeVex version 5.0")]
    public class LegacyRuleAttribute : Resource
    {
        #region Properties

        /// <summary>
        /// The name of the attribute.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// The legacy-rule that this attribute is a member of.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("rule")]
        public LegacyRule Rule { get; protected set; }

        /// <summary>
        /// The value of the attribute, as a string.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("value")]
        public string Value { get; protected set; }

        #endregion

        #region Protected/Internal Constructor(s)

        /// <summary>
        /// Protected, so attributes come only from deserialized responses.
        /// </summary>
        protected LegacyRuleAttribute()
        {
        }

        #endregion

        #region Object Overrides

        /// <inheritdoc />
        public override string ToString()
        {
            // Shows the attribute name, not its value.
            return Name;
        }

        #endregion
    }
}
