/*
 * Adds a case-insensitive dictionary of external references to a resource. It renders that
 * dictionary as form parameters for a caller to append to a request body, either always or only
 * when ExternalReferences is among the named fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// A resource that carries references into external systems, keyed case-insensitively.
    /// </summary>
    [Serializable]
    public abstract class ReferenceResource : Resource
    {
        protected ReferenceResource()
        {
            // With this comparer, "Key" and "key" are one entry.
            ExternalReferences = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        [FieldName("external-references")]
        public Dictionary<string, string> ExternalReferences { get; set; }

        /// <summary>
        /// Writes "&amp;external-references.key=value" per entry.
        /// </summary>
        internal virtual string VariableString()
        {
            return ReferencesString();
        }

        internal virtual string VariableString(params string[] fields)
        {
            // Matches the C# property name, not the "external-references" field name.
            return fields.Contains(nameof(ExternalReferences)) ? ReferencesString() : string.Empty;
        }

        private string ReferencesString()
        {
            var sb = new StringBuilder();
            // A null dictionary, which the setter allows, yields an empty string.
            foreach (var pair in ExternalReferences ?? new Dictionary<string, string>())
            {
                // Both key and value are escaped and a null value becomes empty: key "a b" with
                // value "x" writes "&external-references.a%20b=x".
                sb.AppendFormat("&external-references.{0}={1}", System.Uri.EscapeDataString(pair.Key), System.Uri.EscapeDataString(pair.Value ?? string.Empty));
            }
            return sb.ToString();
        }
    }
}
