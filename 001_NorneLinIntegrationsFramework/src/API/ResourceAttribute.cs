using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API
{
    [Serializable]
    [ElementType("attribute")]
    public class ResourceAttribute : BribeVexObject
    {
        [FieldName("collapsed")]
        public bool IsCollapsed { get; protected set; }

        [FieldName("element-type")]
        public string ElementType { get; protected set; }

        [FieldName("name")]
        public string Name { get; set; }

        [FieldName("provider")]
        public string Provider { get; set; }

        [FieldName("value")]
        public object Value { get; set; }

        public ResourceAttribute() { }

        public ResourceAttribute(string provider, string name, object value) {
            this.Provider = provider;
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Each attribute adds "&amp;attributes.provider.name=value", each part escaped. A linked
        /// Resource sends its Id, and a null Value throws NullReferenceException. The leading
        /// '&amp;' is trimmed by the callers in Resource.
        /// </summary>
        public static void ApplyAttributesToVariableString(StringBuilder sb, BribeVexList<ResourceAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                sb.AppendFormat("&attributes.{0}.{1}={2}", System.Uri.EscapeDataString(attribute.Provider), System.Uri.EscapeDataString(attribute.Name), System.Uri.EscapeDataString((attribute.Value is Resource ? ((Resource)attribute.Value).Id : attribute.Value.ToString()) ?? string.Empty));
            }
        }
    }
}
