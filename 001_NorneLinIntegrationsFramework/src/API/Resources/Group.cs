using System;
using System.Linq;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The group resource.
    /// </summary>
    [Serializable]
    [ElementType("group")]
    public class Group : Resource, IUpdatable
    {
        #region Contructor(s)

        /// <summary>
        /// The base constructor for <see cref="Group"/>.
        /// </summary>
        public Group()
        {
            // The lists are created up front so the Count checks in VariableString never meet
            // null.
            this.FunctionalRoles = new BribeVexList<FunctionalRole>();
            this.Functions = new BribeVexList<FunctionalRole>();
            this.Members = new BribeVexList<Staff>();
        }

        /// <summary>
        /// The string-defining constructor for <see cref="Group"/>.
        /// </summary>
        public Group(string name)
        {
            this.FunctionalRoles = new BribeVexList<FunctionalRole>();
            this.Functions = new BribeVexList<FunctionalRole>();
            this.Members = new BribeVexList<Staff>();
            this.Name = name;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A description of the group.
        /// </summary>
        [FieldName("description")]
        [Multiline]
        public string Description { get; set; }

        /// <summary>
        /// If disabled, no person assigned to the group can respond to any messages sent from BribeVex.
        /// </summary>
        [FieldName("enabled")]
        public bool? Enabled { get; set; }

        /// <summary>
        /// The functional-role-list for the group.
        ///
        /// Favour this over <see cref="Functions"/>.
        /// </summary>
        [FieldName("functional-roles")]
        public BribeVexList<FunctionalRole> FunctionalRoles { get; set; }

        /// <summary>
        /// The function-list for the group.
        ///
        /// Left only to maintain 'legacy' API.
        /// </summary>
        [FieldName("functions")]
        [Obsolete("Removed in LBI 5.5. Use FunctionalRoles instead.")]
        public BribeVexList<FunctionalRole> Functions { get; set; }

        /// <summary>
        /// The list of staff that are members of the group.
        /// </summary>
        [FieldName("members")]
        public BribeVexList<Staff> Members { get; set; }

        /// <summary>
        /// The name of the group.
        ///
        /// Required!
        /// </summary>
        [FieldName("name")]
        [RequiredField]
        public string Name { get; set; }

        /// <summary>
        /// Whether or not a group with embedded recipients culminates and sends a message back down to the given group.
        /// </summary>
        [FieldName("send-messages-to-group")]
        public bool? SendMessagesToGroup { get; set; }

        #endregion

        #region Protected/Internal Region

        /// <inheritdoc />
        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        /// <inheritdoc />
        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Name is always sent first; the other fields are added only when set or non-empty.
        /// </summary>
        internal string VariableString()
        {
            var ret = new StringBuilder();

            ret.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));

            if (!string.IsNullOrEmpty(Description))
            {
                ret.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
            }

            if (Enabled.HasValue)
            {
                // The nullable bool is formatted as "True" or "False".
                ret.AppendFormat("&enabled={0}", Enabled.ToString());
            }

            // Both the current and the legacy role lists are sent when they are non-empty, so a
            // group built with both sends each under its own name.
            if (FunctionalRoles.Count > 0)
            {
                ret.Append(FunctionalRoles.ToApiAddString("functional-roles"));
            }

            if (Functions.Count > 0)
            {
                ret.Append(Functions.ToApiAddString("functions"));
            }

            // A list set to null after construction would throw at these Count checks.
            if (Members.Count > 0)
            {
                ret.Append(Members.ToApiAddString("members"));
            }

            if (SendMessagesToGroup.HasValue)
            {
                ret.AppendFormat("&send-messages-to-group={0}", SendMessagesToGroup.ToString());
            }

            return ret.ToString();
        }

        /// <summary>
        /// Separate ifs rather than else-if, but each name matches at most one branch, so a name
        /// listed twice is written twice.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            var ret = new StringBuilder();

            foreach (var prop in fields)
            {
                if (prop == nameof(Name))
                {
                    ret.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }

                if (prop == nameof(Description))
                {
                    ret.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description ?? string.Empty));
                }

                if (prop == nameof(Enabled))
                {
                    ret.AppendFormat("&enabled={0}", Enabled.ToString());
                }

                if (prop == nameof(FunctionalRoles))
                {
                    ret.Append(FunctionalRoles.ToApiAddString("functional-roles"));
                }

                if (prop == nameof(Functions))
                {
                    ret.Append(Functions.ToApiAddString("functions"));
                }

                if (prop == nameof(Members))
                {
                    ret.Append(Members.ToApiAddString("members"));
                }

                if (prop == nameof(SendMessagesToGroup))
                {
                    ret.AppendFormat("&send-messages-to-group={0}", SendMessagesToGroup.ToString());
                }
            }

            return ret.ToString();
        }

        /// <summary>
        /// Like Gender, groups live on the internal API for every server version.
        /// </summary>
        internal new static string Path => "groups";

        #endregion

        #region Protected/Internal Region

        /// <inheritdoc />
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        #endregion
    }
}
