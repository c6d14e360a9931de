using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A definition of an resulting action that uses an extras plugin to do processing.
    /// </summary>
    [Serializable]
    [ElementType("resulting-action-definition")]
    public class ResultingActionDefinition : Resource
    {
        /// <summary>
        /// The display name for this ResultingActionDefinition.
        /// </summary>
        [FieldName("display-name")]
        public string DisplayName { get; protected set; }

        /// <summary>
        /// Logical key for this ResultingActionDefinition.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Relative path segment for this resource type.
        /// </summary>
        internal static string Path { get { return "resulting-action-definitions"; } }

        /// <summary>
        /// Shows the logical key, not the display name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
