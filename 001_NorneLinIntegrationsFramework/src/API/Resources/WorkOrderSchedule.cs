/*
 * Adds to a task schedule the equipment it applies to. The constructor passes the assignees, date
 * range, pattern and definition to the base and stores the equipment. Both serializers write the
 * base schedule's pairs first and then append the equipment id.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-order-schedule")]
	[Serializable]
	public class WorkOrderSchedule : TaskSchedule, IUpdatable
	{
		#region Properties
		[FieldName("equipment")]
		[RequiredField]
		public Equipment Equipment { get; set; }
		#endregion
		
		#region Constructors
		public WorkOrderSchedule()
		{			
		}

		public WorkOrderSchedule(BribeVexList<FunctionalRole> assignees, 	              
			                     ApiDateTime startDate,
			                     ApiDateTime endDate,
			                     string schedulePattern,
			                     TaskDefinition taskDefinition,
		                         Equipment equipment) 
		   						: base(assignees, startDate, endDate, schedulePattern, taskDefinition)
		{
			this.Equipment = equipment;
		}		
		#endregion
		
		#region Variables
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
			var results = new StringBuilder(base.VariableString());
			
			// Equipment is required and its Id is read directly; id 8 appends "&equipment=8" after
			// whatever the base wrote.
			results.AppendFormat("&equipment={0}", this.Equipment.Id);

			return results.ToString();
		}

		internal override string VariableString(params string[] fields) 
		{
			var results = new StringBuilder(base.VariableString(fields));

			// The equipment pair is added only when "Equipment" is among the names, and always
			// after the base's pairs, wherever it appears in the list.
			foreach(var f in fields)
			{
				if ( f == "Equipment")	
				{
					results.AppendFormat("&equipment={0}", this.Equipment.Id);
					continue;
				}
			}

			return results.ToString();
		}

		internal static string Path
		{
			get { return "task-schedules/work-orders"; }
		}
		#endregion

		
	}
}
