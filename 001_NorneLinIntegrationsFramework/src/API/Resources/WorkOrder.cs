/*
 * Adds to a task the equipment it is performed on, and adds that equipment to the task's
 * serialized request values. Each VariableString override starts from the base class output and
 * appends the equipment pair after it.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-order")]
	[Serializable]
	public class WorkOrder : Task, IUpdatable
	{
		#region Properties
		[FieldName("equipment")]
		[RequiredField]
		public Equipment Equipment { get; set; }
		#endregion
		
		#region Constructors
		public WorkOrder()
		{			
		}

		public WorkOrder(BribeVexList<FunctionalRole> assignees, ApiDateTime scheduled, TaskDefinition taskDefinition, Equipment equipment) 
			: base(assignees, scheduled, taskDefinition)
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
		
		/// <summary>
		/// The base pairs come first; with equipment 8 the output is the base text followed by
		/// "&amp;equipment=8". Equipment must be set because its Id is read directly.
		/// </summary>
		internal override string VariableString() 
		{
			var results = new StringBuilder(base.VariableString());
			
			results.AppendFormat("&equipment={0}", this.Equipment.Id);

			return results.ToString();
		}

		internal override string VariableString(params string[] fields) 
		{
			// The equipment pair is added only when "Equipment" is requested, and it always
			// follows the base pairs.
			var results = new StringBuilder(base.VariableString(fields));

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
			get { return "tasks/work-orders"; }
		}
		#endregion

		
	}
}
