using System;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>EquipmentServiceStatus</c> class represents the client side data object used to send and receive data about
	/// an equipment service status to and from BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed undeletable.
	/// </remarks>
	[Serializable, ElementType("equipment-service-status")]
	public class EquipmentServiceStatus : Resource
	{
		/// <summary>
		/// The name of the equipment service status.
		/// </summary>
		[FieldName("name")]
		public string Name { get; protected set; }

		/// <summary>
		/// This path is relative to the REST root and is used for lookups of service statuses.
		/// </summary>
		internal static string Path
		{
			get { return "equipment-service-statuses"; }
		}
		
		/// <summary>
		/// Converts the value of this object to its equivalent string representation.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// This returns Name, which is null until the object has been loaded.
			return this.Name;
		}
		
		/// <summary>
		/// Gets the default In Service equipment service status.
		/// </summary>
		[StaticResource("In Service")]
		public static EquipmentServiceStatus InService { get; internal set; }
		
		/// <summary>
		/// Gets the default Not In Service equipment service status.
		/// </summary>
		[StaticResource("Not In Service")]
		public static EquipmentServiceStatus NotInService { get; internal set; }
		
		/// <summary>
		/// Gets the default PM Overdue equipment service status.
		/// </summary>
		[StaticResource("PM Overdue")]
		public static EquipmentServiceStatus PmOverdue { get; internal set; }
	}
}
