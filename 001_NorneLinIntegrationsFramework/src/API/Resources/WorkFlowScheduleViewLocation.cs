/*
 * Represents one location column in a work flow schedule view. Only its column position can be
 * written; the location and the parent view come from server data, so both serializers emit only
 * the column-position pair.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-schedule-view-location")]
	[Serializable]
	public class WorkFlowScheduleViewLocation : Resource, IUpdatable
	{
		#region Properties
		[FieldName("column-position")]
		[RequiredField]
		public int? ColumnPosition { get; set; }
		
		[FieldName("location")]
		public Location Location { get; protected set; }
		
		[FieldName("work-flow-schedule-view")]
		public WorkFlowScheduleView WorkFlowScheduleView { get; protected set; }
		#endregion
		
		#region Constructors
		public WorkFlowScheduleViewLocation() 
		{
		}
		
		public WorkFlowScheduleViewLocation(int columnPosition) 
		{
			ColumnPosition = columnPosition;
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

			// A position of 4 gives "column-position=4", with no leading '&' because it is the
			// first and only pair.
			results.AppendFormat("column-position={0}", ColumnPosition.ToString());

			return results.ToString();
		}

		internal string VariableString(params string[] fields) 
		{
			var results = new StringBuilder();

			// Only "ColumnPosition" is recognised, which for position 4 produces
			// "&column-position=4"; every other name adds nothing.
			foreach(var f in fields) 
			{
				if( f == "ColumnPosition")	{ results.AppendFormat("&column-position={0}", ColumnPosition); continue; }
			}

			return results.ToString();
		}
		#endregion
		
		internal static string Path
		{
			get { return "work-flow/schedule-view-locations"; }
		}

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
