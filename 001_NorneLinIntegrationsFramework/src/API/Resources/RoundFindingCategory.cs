/*
 * Represents a round finding category identified by name, and builds the single name parameter
 * that create and update calls send through the internal API.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A round finding category api resource.
    /// </summary>
    [Serializable]
    [ElementType("round-finding-category")]
    public class RoundFindingCategory: Resource, IUpdatable
    {
        /// <summary>
        /// The name of the round finding category.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        public RoundFindingCategory() { }

        /// <summary>
        /// Name has a protected setter, so this constructor is how outside code supplies it.
        /// </summary>
        public RoundFindingCategory(string name)
        {
            Name = name;
        }

        internal static string Path { get { return "round-finding-categories"; } }

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        internal string VariableString()
        {
            StringBuilder builder = new StringBuilder();
            // The full builder starts with "name=" and no ampersand, so for Name "Safety" it
            // returns "name=Safety". A null Name makes Uri.EscapeDataString throw.
            builder.AppendFormat("name={0}", System.Uri.EscapeDataString(Name));
            return builder.ToString();
        }

        internal string VariableString(params string[] fields)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var field in fields)
            {
                if (field == "Name")
                {
                    // The partial builder prefixes the pair with an ampersand, giving
                    // "&name=Safety" for the same value.
                    builder.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }
            }
            return builder.ToString();
        }
    }
}
