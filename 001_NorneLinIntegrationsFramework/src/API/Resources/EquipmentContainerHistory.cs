using System;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>EquipmentContainerHistory</c> class represents the client side data object used to receive data about
	/// historical associations between equipment and containers in BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed data only retrievable.
	/// </remarks>
	[Serializable, ElementType("equipment-container-history")]
	public class EquipmentContainerHistory : ContainerHistory
	{
		/// <summary>
		/// The entity the container is associated with.
		/// </summary>
		[FieldName("entity")]
		public new Equipment Entity { get; protected set; }

		/// <summary>
		/// Constructs an empty <c>EquipmentContainerHistory</c> object.
		/// </summary>
		protected EquipmentContainerHistory() { }

		/// <summary>
		/// This path is relative to the REST root. Together with the "internal" version below it
		/// selects the history endpoint.
		/// </summary>
		internal static string Path
		{
			get { return "history/containers/equipment"; }
		}

		/// <summary>
		/// Retrieves the minimum BribeVex api version needed in order to use this resource.
		/// </summary>
		/// <param name="bribeVexVersion">The version of BribeVex being used, if it was obtained from the BribeVex top-level URL. If null, the default BribeVexVersion configuration value is used.</param>
		/// <returns>A string containing the minimum BribeVex api version needed in order to use the API endpoints attached to this resource.</returns>
		public override string GetApiVersion(Version bribeVexVersion)
		{
			// This always returns "internal", whatever bribeVexVersion is passed.
			return "internal";
		}
	}
}
