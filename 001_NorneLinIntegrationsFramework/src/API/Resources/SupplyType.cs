using NorneLin.Integrations.Framework.API;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query the Types of Supplies inside of BribeVex. These are user-defined types that are hierarchical in nature.
    /// They can be parented to a SupplyType of a BaseProfile to obtain Supply Profile fields.
    /// </summary>
    [Serializable]
    [ElementType("supply-type")]
    public class SupplyType : EntityType, IUpdatable
    {

        /// <summary>
        /// The Supply Type that represents the parent of this Supply Type.
        /// </summary>
        [FieldName("parent-type")]
        [RequiredField]
        public new SupplyType ParentType
        {
            get
            {
                // The value is stored in EntityType. The cast assumes a SupplyType was assigned.
                return (SupplyType)base.ParentType;
            }
            set
            {
                base.ParentType = value;
            }
        }

        /// <summary>
        /// Constructor for a Supply Type
        /// </summary>
        public SupplyType() : base()
        {
            // no-op
        }

        /// <summary>
        /// Create a Supply Type using the specified name and parent.
        /// </summary>
        /// <param name="name">The name (display label)</param>
        /// <param name="parentType">The parent type</param>
        public SupplyType(string name, SupplyType parentType) : base(name, parentType)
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
        /// Parent type is always appended, so ParentType must be set before building a full update.
        /// Example: parent Id "3" gives "...&amp;parent-type=3".
        /// </summary>
        internal override string VariableString()
        {
            StringBuilder sb = new StringBuilder(base.VariableString());

            sb.Append($"&parent-type={ParentType.Id}");

            return sb.ToString();
        }

        /// <summary>
        /// Partial update. "ParentType" is the only extra name this type recognises. The base
        /// handles the rest.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder(base.VariableString(fields));

            foreach (string f in fields)
            {
                if (f == nameof(ParentType))
                {
                    sb.Append($"&parent-type={ParentType.Id}");
                }
            }

            return sb.ToString();
        }
        #endregion
        internal static new string Path
        {
            // Hides the base Path, so supply types are managed at this segment.
            get { return "supply-types"; }
        }

        #region Special Resource Operations
        /// <summary>
        /// Returns the 'root' supply type from which all supply types are derived
        /// </summary>
        /// <param name="connection">The ApiConnection to use to retrieve the data</param>
        /// <param name="convention">The ApiCollectionConvention to modify retrieval from a collection resource (advanced)</param>
        /// <returns>the root supply type</returns>
        [ApiMethod("/api/2.0/rest/supply-types/root", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<SupplyType>> GetRootType(IApiConnection connection, ApiCollectionConvention<SupplyType> convention = null)
            => Load<SupplyType>(connection, "root", convention);
        #endregion
    }
}
