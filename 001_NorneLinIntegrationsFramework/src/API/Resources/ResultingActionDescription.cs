/*
 * Models a resulting action placed under a rule description, with its attribute list, definition
 * and system-managed flag, and serializes it into form parameters for create and update calls. The
 * constructor starts both attribute lists empty, so the builders can call ToApiAddString before
 * anything is loaded. GetApiVersion picks the internal API below version 5.0 and defers to the
 * base class from then on. UpdateAttribute posts a single attribute value through a separate by-id
 * endpoint.
 */
using System;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// An api resource for an ResultingAction within the scope of a RuleDescription.
    /// Contains associated ResultingActionAttributes through the API.
    /// </summary>
    [Serializable]
    [ElementType("resulting-action-description")]
    public class ResultingActionDescription : Resource, IUpdatable
    {
        /// <summary>
        /// ResultingAction attributes set within the scope of the RuleDescription.
        /// </summary>
        [FieldName("resulting-action-description-attributes")]
        [RequiredField]
        public BribeVexList<ResultingActionDescriptionAttribute> ResultingActionDescriptionAttributes { get; protected set; }

        /// <summary>
        /// ResultingAction attributes set within the scope of the RuleDescription.
        /// </summary>
        [FieldName("attributes")]
        [Obsolete("For version 5.0 and higher use ResultingActionDescriptionAttributes instead.")]
        public BribeVexList<ResultingActionAttribute> Attributes { get; protected set; }

        /// <summary>
        /// Logical key for this ResultingActionDescription.
        /// </summary>
        [FieldName("name")]
        [RequiredField]
        public string Name { get; protected set; }

        /// <summary>
        /// Sent by the full builder only when it holds a value.
        /// </summary>
        [FieldName("is-system-managed")]
        public bool? IsSystemManaged { get; set; }

        /// <summary>
        /// Definition of the ResultingAction.
        /// </summary>
        [FieldName("resulting-action-definition")]
        [RequiredField]
        public ResultingActionDefinition ResultingActionDefinition { get; set; }

        /// <summary>
        /// RuleDescription bounds of applicability.
        /// </summary>
        [FieldName("rule-description")]
        [RequiredField]
        public RuleDescription RuleDescription { get; set; }

        /// <summary>
        /// Both lists are created here, so a new instance never has them null even though their
        /// setters are protected.
        /// </summary>
        protected ResultingActionDescription()
        {
            Attributes = new BribeVexList<ResultingActionAttribute>();
            ResultingActionDescriptionAttributes = new BribeVexList<ResultingActionDescriptionAttribute>();
        }

        internal static string Path { get { return "resulting-action-descriptions"; } }

        public override string GetApiVersion(Version bribeVexVersion)
        {
            // For example, any version below 5.0 yields "internal", while 5.0 or later uses the
            // base class's answer.
            if (bribeVexVersion < BribeVexVersions.Version50)
            {
                return "internal";
            }
            return base.GetApiVersion(bribeVexVersion);
        }

        [Obsolete("Removed in Bribevex version 5.0.")]
        [ApiMethod("/api/internal/rest/resulting-action-descriptions/{id:\\w+}/update-attribute/{name}", ApiRequestType.Post)]
        public Task<BribeVexResponse> UpdateAttribute(IApiConnection connection, string attributeName, string value)
        {
            // The URL appends "/update-attribute/{name}.{extension}" to the by-id URL, and the
            // attribute name is inserted unescaped. The body is a single "value=" pair with the
            // value escaped, and a null value makes Uri.EscapeDataString throw
            // ArgumentNullException.
            return connection.Post(
                string.Format("{0}/update-attribute/{1}.{2}", connection.CreateByIdUrl<ResultingActionDescription>(Id), attributeName, connection.Serializer.Extension),
                string.Format("value={0}", System.Uri.EscapeDataString(value)));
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
        /// Full builder: Name, the definition Id, the attribute list and the rule description Id
        /// are always written, so each must be non-null. The list contributes whatever text
        /// ToApiAddString returns for the "resulting-action-description-attributes" key.
        /// </summary>
        internal string VariableString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("name={0}", System.Uri.EscapeDataString(Name));
            builder.AppendFormat("&resulting-action-definition={0}", ResultingActionDefinition.Id);
            builder.Append(ResultingActionDescriptionAttributes.ToApiAddString("resulting-action-description-attributes"));
            builder.AppendFormat("&rule-description={0}", RuleDescription.Id);
            if(IsSystemManaged.HasValue)
            {
                builder.AppendFormat("&is-system-managed={0}", IsSystemManaged.Value.ToString());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Partial builder keyed by mixed names: the name is matched as "Name", and every other
        /// field by its wire key, such as "rule-description". Each check is a separate if, each
        /// pair starts with an ampersand, and unknown names add nothing. For fields "Name" and
        /// "rule-description" with Name "Alert" and RuleDescription.Id "9", the result is
        /// "&amp;name=Alert&amp;rule-description=9".
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var field in fields)
            {
                if(field == "Name")
                {
                    builder.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }

                if (field == "resulting-action-definition")
                {
                    builder.AppendFormat("&resulting-action-definition={0}", ResultingActionDefinition.Id);
                }

                if (field == "resulting-action-description-attributes")
                {
                    builder.Append(ResultingActionDescriptionAttributes.ToApiAddString("resulting-action-description-attributes"));
                }

                if (field =="rule-description")
                {
                    builder.AppendFormat("&rule-description={0}", RuleDescription.Id);
                }

                if (field == "is-system-managed")
                {
                    // An unset value is sent empty.
                    builder.AppendFormat("&is-system-managed={0}", IsSystemManaged.ToString());
                }
            }
            return builder.ToString();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
