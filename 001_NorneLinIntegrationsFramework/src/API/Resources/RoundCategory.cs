/*
 * Represents a round category with a name and a logical key, marked with a minimum version of 5.4.
 * It builds the form parameters for create and update calls, which go through the internal API.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A round category api resource.
    /// </summary>
    [Serializable]
    [ElementType("round-category")]
    [MinimumBribeVexVersion("5.4")]
    public class RoundCategory : Resource, IUpdatable
    {
        /// <summary>
        /// The name of the round discrepancy category.
        /// </summary>
        [FieldName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Logical key for this RoundCategory.
        /// </summary>
        [FieldName("logical-key")]
        public string LogicalKey { get; set; }


        public RoundCategory() { }

        /// <summary>
        /// Fills both fields that the builders send.
        /// </summary>
        public RoundCategory(string name, string logicalKey)
        {
            Name = name;
            LogicalKey = logicalKey;
        }

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Both values are escaped with Uri.EscapeDataString, which throws ArgumentNullException if
        /// either is null. For Name "Vital Signs" and LogicalKey "vitals" the result is
        /// "&amp;name=Vital%20Signs&amp;logical-key=vitals".
        /// </summary>
        internal string VariableString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            builder.AppendFormat("&logical-key={0}", System.Uri.EscapeDataString(LogicalKey));
            return builder.ToString();
        }

        /// <summary>
        /// Emits only the properties named "Name" or "LogicalKey", in the order given, each
        /// starting with an ampersand; other names are ignored.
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
                if (field == "LogicalKey")
                {
                    builder.AppendFormat("&logical-key={0}", System.Uri.EscapeDataString(LogicalKey));
                }
            }
            return builder.ToString();
        }

        internal static string Path { get { return "round-categories"; } }

        /// <summary>
        /// Every call for this resource goes to the internal API.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }
    }
}
