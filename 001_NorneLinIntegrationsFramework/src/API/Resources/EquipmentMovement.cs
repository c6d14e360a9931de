using System;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>EquipmentMovement</c> class represents the client side data object used to receive data about
	/// equipment movements that happened in BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed data only retrievable.
	/// </remarks>
	[Serializable, ElementType("equipment-movement")]
	public class EquipmentMovement : Movement
	{
		/// <summary>
		/// The reference object for the equipment of the history item.
		/// </summary>
		[FieldName("equipment")]
		public new Equipment Equipment { get; protected set; }

		/// <summary>
		/// This path is relative to the REST root. It is the same path that GetMovementHistory
		/// loads through LoadAll.
		/// </summary>
		internal static string Path
		{
			get { return "history/movements/equipment"; }
		}
	}
}
