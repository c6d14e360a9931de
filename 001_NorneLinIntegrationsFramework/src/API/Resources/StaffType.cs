using NorneLin.Integrations.Framework.API;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query the Types of Staff. These are user-defined types that are hierarchical in nature.
    /// Staff Types can be extended to create an object model.
    /// </summary>
    [Serializable]
    [ElementType("staff-type")]
    public class StaffType : EntityType, IUpdatable
    {
        /// <summary>
        /// The Primary Type this Staff Type is to be associated with. This informs the ESE what is allowed to be
        /// created using the Staff Type.
        /// </summary>
        [FieldName("primary-type")]
        public StaffPrimaryType PrimaryType
        {
            // Optional. It reaches the full update string only when it has a non-empty Id.
            get;
            set;
        }

        /// <summary>
        /// The Staff Type that represents the parent of this Staff Type.
        /// </summary>
        [FieldName("parent-type")]
        [RequiredField]
        public new StaffType ParentType
        {
            // The value is stored in the EntityType base. The cast fails if the base holds a type
            // of another kind.
            get
            {
                return (StaffType)base.ParentType;
            }
            set
            {
                base.ParentType = value;
            }
        }

        /// <summary>
        /// Constructor for a Staff Type
        /// </summary>
        public StaffType() : base()
        {
            // no-op
        }

        /// <summary>
        /// Create a Staff Type using the specified name and parent.
        /// </summary>
        /// <param name="name">The name (display label)</param>
        /// <param name="parentType">The parent type</param>
        public StaffType(string name, StaffType parentType) : base(name, parentType)
        {
            // Assigns through the typed setter, which writes the same base property.
            ParentType = parentType;
        }

        #region VariableString
        string IUpdatable.VariableString()
            => VariableString();

        string IUpdatable.VariableString(params string[] fields)
            => VariableString(fields);

        /// <summary>
        /// Parent type is always sent, so ParentType must be set before this runs. Primary type is
        /// added only when it has an Id, so unassigned types send nothing. Example: parent "7" with
        /// no primary type gives "...&amp;parent-type=7".
        /// </summary>
        internal override string VariableString()
        {
            StringBuilder sb = new StringBuilder(base.VariableString());

            // Placed after the base fields. The server reads these by key, not by position.
            sb.Append($"&parent-type={ParentType.Id}");
            if (PrimaryType != null && PrimaryType.Id != null && PrimaryType.Id != String.Empty)
            {
                sb.Append($"&primary-type={PrimaryType.Id}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Partial update. A field is written only when its C# property name is in fields, for
        /// example "ParentType". Passing "parent-type" matches nothing.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder(base.VariableString(fields));

            foreach (string f in fields)
            {
                // Matching goes by nameof, so renaming the property also renames the token callers
                // must pass.
                if (f == nameof(ParentType))
                {
                    sb.Append($"&parent-type={ParentType.Id}");
                }
                // Unlike the full overload, a missing primary type is sent empty.
                if (f == nameof(PrimaryType))
                {
                    sb.Append($"&primary-type={PrimaryType?.Id}");
                }
            }

            return sb.ToString();
        }
        #endregion
        internal static new string Path
        {
            // Hides the base Path, so staff types are managed at this segment.
            get { return "staff-types"; }
        }

        #region Special Resource Operations
        /// <summary>
        /// Returns the 'root' staff type from which all staff types are derived
        /// </summary>
        /// <param name="connection">The ApiConnection to use to retrieve the data</param>
        /// <param name="convention">The ApiCollectionConvention to modify retrieval from a collection resource (advanced)</param>
        /// <returns>the root staff type</returns>
        [ApiMethod("/api/2.0/rest/staff-types/root", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<StaffType>> GetRootType(IApiConnection connection, ApiCollectionConvention<StaffType> convention = null)
            => Load<StaffType>(connection, "root", convention);
        #endregion
    }
}
