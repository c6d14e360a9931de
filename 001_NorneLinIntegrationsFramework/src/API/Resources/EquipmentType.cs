using System;
using System.Text;
using System.Threading.Tasks;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>EquipmentType</c> class represents the client side data object used to send and receive data about
	/// an equipment type to and from BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed creatable and deletable.
	/// </remarks>
	[Serializable, ElementType("equipment-type")]
	public class EquipmentType : EntityType, IUpdatable
	{
		/// <summary>
		/// The reference object for the equipment type of the parent to this equipment type.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("parent-type"), RequiredField]
		public new EquipmentType ParentType
		{
			get
			{
				// The value is stored in base.ParentType. The cast expects it to hold an
				// EquipmentType.
				return (EquipmentType)base.ParentType;
			}
			set
			{
				base.ParentType = value;
			}
		}

		/// <summary>
		/// Constructs an empty <c>EquipmentType</c> object.
		/// </summary>
		public EquipmentType()
		{
		}

		/// <summary>
		/// Constructs an <c>EquipmentType</c> object with the specified name and parent type.
		/// </summary>
		/// <param name="name">The name of the equipment type.</param>
		/// <param name="parentType">The reference object for the equipment type of the parent to this equipment type.</param>
		/// <remarks>
		/// Assumed creatable.
		/// </remarks>
		public EquipmentType(string name, EquipmentType parentType) : base(name, parentType)
		{
			// The base constructor already receives parentType. This sets it again through the
			// typed property, which writes to the same base field.
			ParentType = parentType;
		}

		internal static string Path
		{
			get { return "equipment-types"; }
		}

		string IUpdatable.VariableString()
		{
			return this.VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return this.VariableString(fields);
		}

		internal override string VariableString()
		{
			StringBuilder builder = new StringBuilder(base.VariableString());

			// parent-type is always written, so ParentType must be set before building the full
			// text.
			builder.AppendFormat("&parent-type={0}", ParentType.Id);

			return builder.ToString();
		}

		internal override string VariableString(params string[] fields)
		{
			StringBuilder builder = new StringBuilder(base.VariableString(fields));

			foreach (string field in fields)
			{
				switch (field)
				{
					case "ParentType":
						builder.AppendFormat("&parent-type={0}", ParentType.Id);
						break;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Returns the root of the equipment type hierarchy.
		/// </summary>
		/// <param name="connection">The API connection to use.</param>
		/// <returns>A Task which returns an API response object containing the root equipment type.</returns>
		/// <remarks>
		/// Assumes the full URL is <c>{host}{subpath}/api/{version}/rest/equipment-types/root</c>.
		/// </remarks>
		[ApiMethod(@"/api/2.0/rest/equipment-types/root", ApiRequestType.Get)]
		public new static Task<BribeVexDataResponse<EquipmentType>> GetRootType(IApiConnection connection, ApiCollectionConvention<EquipmentType> convention = null)
		{
			// The root is loaded as the resource whose id is the literal "root".
			return Load<EquipmentType>(connection, "root", convention);
		}
	}
}
