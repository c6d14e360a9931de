using System;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>EquipmentTelemetry</c> class represents the client side data object used to manage data about 
	/// historical telemetry readings associated with equipment in BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed data only retrievable.
	/// </remarks>
	[Serializable, ElementType("equipment-telemetry")]
	public class EquipmentTelemetry : TelemetryReading
	{
		/// <summary>
		/// Get the equipment associated with the telemetry reading.
		/// </summary>
		[FieldName("resource-reporting")]
		public Equipment ResourceReporting { get; protected set; }
		
		/// <summary>
		/// Constructs an empty <c>EquipmentTelemetry</c> object.
		/// </summary>
		protected EquipmentTelemetry() { }

		/// <summary>
		/// This path is relative to the REST root. GetTelemetryHistory filters it on
		/// ResourceReporting and DateRead.
		/// </summary>
		internal static string Path
		{
			get { return "history/telemetry/equipment"; }
		}
	}
}
