/*
 * Abstract status that entities carry, serialized into '&'-prefixed form pairs. The full
 * VariableString always writes the name and adds color and hide-from-ui only when set, while the
 * field-list overload writes only the named ones. LogicalKey has no branch in either method, so it
 * never reaches a body from here.
 */
using System;
using System.Text;

using NorneLin.Integrations.Framework.API.Serializers;

using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("entity-status")]
    [JsonConverter(typeof(EntityStatusConverter))]
    public abstract class EntityStatus : Resource
    {
        /// <summary>
        /// Protected constructors mean only subclasses create statuses.
        /// </summary>
        protected EntityStatus()
        { }

        protected EntityStatus(string name)
        {
            Name = name;
        }

        [RequiredField]
        [FieldName("name")]
        public string Name { get; set; }

        [FieldName("color")]
        public string Color { get; set; }

        [FieldName("logical-key")]
        public string LogicalKey { get; set; }

        [FieldName("hide-from-ui")]
        public bool? HideFromUI { get; set; }

        /// <summary>
        /// Name is escaped unconditionally, so it must be non-null. HideFromUI false still writes
        /// "&amp;hide-from-ui=False", because only a missing value is skipped.
        /// </summary>
        internal string VariableString()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));

            if (!string.IsNullOrEmpty(Color))
            {
                sb.AppendFormat("&color={0}", System.Uri.EscapeDataString(Color));
            }

            if (HideFromUI.HasValue)
            {
                sb.AppendFormat("&hide-from-ui={0}", HideFromUI.Value.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Independent checks in array order: repeats are written twice, unknown names add nothing,
        /// and an empty array gives an empty string. A named Color must be non-null and a named
        /// HideFromUI must have a value, or the access throws.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            var sb = new StringBuilder();

            foreach (var field in fields)
            {
                if (field == nameof(Name))
                {
                    sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }

                if (field == nameof(Color))
                {
                    sb.AppendFormat("&color={0}", System.Uri.EscapeDataString(Color));
                }

                if (field == nameof(HideFromUI))
                {
                    sb.AppendFormat("&hide-from-ui={0}", HideFromUI.Value.ToString());
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Collection path segment for entity statuses.
        /// </summary>
        internal static string Path { get { return "entity-statuses"; } }

        public override string ToString()
        {
            return Name;
        }
    }
}
