/*
 * Represents one field column in a work flow schedule view, holding its column position and
 * whether it is selected, and serializes those two values for updates. The linked field, the name
 * and the parent view come from the server through protected setters and are never written.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-schedule-view-field")]
	[Serializable]
	public class WorkFlowScheduleViewField : Resource, IUpdatable
	{
		#region Properties
		[FieldName("column-position")]
		[RequiredField]
		public int? ColumnPosition { get; set; }
		
		[FieldName("name")]
		public string Name { get; protected set; }
		
		[FieldName("selected")]
		[RequiredField]
		public bool? IsSelected { get; set; }
		
		[FieldName("work-flow-field")]
		public WorkFlowField WorkFlowField { get; protected set; }
		
		[FieldName("work-flow-schedule-view")]
		public WorkFlowScheduleView WorkFlowScheduleView { get; protected set; }
		#endregion
		
		#region Constructors
		public WorkFlowScheduleViewField() 
		{
		}
		
		/// <summary>
		/// Sets the two required values; Name, WorkFlowField and WorkFlowScheduleView stay null
		/// until they are filled from server data.
		/// </summary>
		public WorkFlowScheduleViewField(int columnPosition, bool selected) 
		{
			ColumnPosition = columnPosition;
			IsSelected = selected;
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
		
		internal string VariableString() 
		{
			var results = new StringBuilder();

			// Position 2 with the flag set gives "column-position=2&selected=True", because a bool
			// prints as "True" or "False".
			results.AppendFormat("column-position={0}", ColumnPosition.ToString());
			results.AppendFormat("&selected={0}", IsSelected.ToString());

			return results.ToString();
		}

		internal string VariableString(params string[] fields) 
		{
			var results = new StringBuilder();

			foreach(var f in fields) 
			{
				// Here the nullable position goes to AppendFormat directly instead of through
				// ToString, which prints the same digits when a value is set.
				if( f == "ColumnPosition")		{ results.AppendFormat("&column-position={0}", ColumnPosition);			  continue; }
				if ( f == "IsSelected")			{ results.AppendFormat("&selected={0}", IsSelected.ToString()); 		  continue; }
			}

			return results.ToString();
		}
		#endregion
		
		internal static string Path
		{
			get { return "work-flow/schedule-view-fields"; }
		}

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
