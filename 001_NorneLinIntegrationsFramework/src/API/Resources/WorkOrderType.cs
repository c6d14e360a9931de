/*
 * Read-only work order type with a logical key and a name; the protected constructor keeps outside
 * code from constructing one directly, and ToString returns the name, which is null when unset.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-order-type")]
	[Serializable]
	public class WorkOrderType : Resource
	{
		#region Properties
		[FieldName("logical-key")]
		public string LogicalKey { get; protected set; }

		[FieldName("name")]
		public string Name { get; protected set; }
		#endregion

		#region Constructors
		protected WorkOrderType() 
		{
		}
		#endregion
		
		internal static string Path
		{
			get { return "task-types/work-orders"; }
		}
		
		#region Overrides
		public override string ToString()
		{
			return this.Name;
		}
		#endregion
	}
}
