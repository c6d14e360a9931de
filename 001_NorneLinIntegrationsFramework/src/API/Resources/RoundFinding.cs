/*
 * Represents a round finding, a named finding under a finding category, marked with a minimum
 * version of 5.4. It builds the form parameters used to create or update it through the internal
 * API.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A round finding api resource.
    /// </summary>
    [Serializable]
    [ElementType("round-finding")]
    [MinimumBribeVexVersion("5.4")]
    public class RoundFinding: Resource, IUpdatable
    {
        /// <summary>
        /// The minor description of the round finding.
        /// </summary>
        [FieldName("name")]
        [RequiredField]
        public string Name { get; set; }

        /// <summary>
        /// The major description of the round finding.
        /// </summary>
        [FieldName("round-finding-category")]
        [RequiredField]
        public RoundFindingCategory RoundFindingCategory { get; set; }

        public RoundFinding() { }

        /// <summary>
        /// Shows the finding by its name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        internal static string Path { get { return "round-findings"; } }

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Name and the category's Id are always written and escaped, each with a leading
        /// ampersand; a null RoundFindingCategory or a null value throws. For Name "Fall risk" and
        /// category Id "4" the result is "&amp;name=Fall%20risk&amp;round-finding-category=4".
        /// </summary>
        internal string VariableString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            builder.AppendFormat("&round-finding-category={0}", System.Uri.EscapeDataString(RoundFindingCategory.Id));
            return builder.ToString();
        }

        /// <summary>
        /// Only "Name" and "RoundFindingCategory" are recognized, and fields are emitted in the
        /// order the caller passes them.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var field in fields)
            {
                if (field == "Name")
                {
                    builder.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }
                if (field == "RoundFindingCategory")
                {
                    builder.AppendFormat("&round-finding-category={0}", System.Uri.EscapeDataString(RoundFindingCategory.Id));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Routes every call for this resource to the internal API.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }
    }
}
