/*
 * Adds to the list view filter history the milestone and work flow type it applies to; the
 * protected constructor and setters keep outside code from building or editing one.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-filter-history")]
	[Serializable]
	public class WorkFlowFilterHistory : ListViewFilterHistory
	{
		#region Properties
		[FieldName("milestone")]
		public Milestone Milestone { get; protected set; }
		
		[FieldName("work-flow-type")]
		public WorkFlowType WorkFlowType { get; protected set; }
		#endregion
		
		#region Constructors
		protected WorkFlowFilterHistory() 
		{			
		}
		#endregion
	}
}
