/*
 * Represents a round discrepancy, a description under a discrepancy category, and builds the form
 * parameters that create and update calls for it send through the internal API.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A round discrepancy api resource.
    /// </summary>
    [Serializable]
    [ElementType("round-discrepancy")]
    public class RoundDiscrepancy : Resource, IUpdatable
    {
        /// <summary>
        /// The minor description of the round discrepancy itself.
        /// </summary>
        [FieldName("description")]
        [RequiredField]
        public string Description { get; set; }

        public RoundDiscrepancy() { }

        /// <summary>
        /// The major description of the round discrepancy itself.
        /// </summary>
        [FieldName("round-discrepancy-category")]
        [RequiredField]
        public RoundDiscrepancyCategory Category { get; set; }

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Both required fields are always written with leading ampersands, and the category is
        /// sent by its escaped Id. Category must therefore be set and the description non-null, or
        /// the call throws. For Description "Late dose" and Category.Id "12" the result is
        /// "&amp;description=Late%20dose&amp;round-discrepancy-category=12".
        /// </summary>
        internal string VariableString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
            builder.AppendFormat("&round-discrepancy-category={0}", System.Uri.EscapeDataString(Category.Id));
            return builder.ToString();
        }

        /// <summary>
        /// Accepts the property names "Description" and "Category"; duplicates are emitted twice
        /// and other names add nothing.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var field in fields)
            {
                if (field == "Description")
                {
                    builder.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
                }
                if (field == "Category")
                {
                    builder.AppendFormat("&round-discrepancy-category={0}", System.Uri.EscapeDataString(Category.Id));
                }
            }
            return builder.ToString();
        }

        internal static string Path { get { return "round-discrepancies"; } }

        /// <summary>
        /// Every call for this resource is routed to the internal API.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }
    }
}
