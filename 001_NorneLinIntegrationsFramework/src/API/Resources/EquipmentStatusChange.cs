using System;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>EquipmentStatusChange</c> class represents the client side data object used to receive data about
	/// a status change of an equipment in BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed data only retrievable.
	/// </remarks>
	[Serializable, ElementType("equipment-status-change")]
	public class EquipmentStatusChange : StatusChange
	{
		/// <summary>
		/// The reference object for the equipment of the history item.
		/// </summary>
		[FieldName("equipment")]
		public new Equipment Equipment { get; protected set; }

		/// <summary>
		/// The reference object for the equipment status of the history item.
		/// </summary>
		[FieldName("status")]
		public new EquipmentStatus Status { get; protected set; }

		/// <summary>
		/// This path is relative to the REST root. GetStatusChangeHistory filters it on Equipment
		/// and EnteredDateTime.
		/// </summary>
		internal static string Path
		{
			get { return "history/status-changes/equipment"; }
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
