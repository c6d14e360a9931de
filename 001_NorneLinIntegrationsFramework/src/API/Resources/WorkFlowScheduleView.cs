/*
 * Defines a schedule view for a work flow application: its visible time window, block size, name
 * and time format, plus the fields and locations shown in its columns. VariableString writes every
 * required value and any attached locations. The field-list overload writes only the requested
 * values. Callers holding IUpdatable are forwarded to these internal methods.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-schedule-view")]
	[Serializable]
	public class WorkFlowScheduleView : Resource, IUpdatable
	{		
		#region Properties
		[FieldName("block-range")]
		[RequiredField]
		public int? BlockRange { get; set; }
		
		[FieldName("end-hour")]
		[RequiredField]
		public int? EndHour { get; set; }

		[FieldName("end-minute")]
		[RequiredField]
		public int? EndMinute { get; set; }
		
		[FieldName("name")]
		[RequiredField]
		public string Name { get; set; }
		
		[FieldName("range-time-format")]
		[RequiredField]
		public bool? RangeTimeFormat { get; set; }
		
		[FieldName("schedule-view-fields")]
		public BribeVexList<WorkFlowScheduleViewField> ScheduleViewFields { get; protected set; }

		[FieldName("schedule-view-locations")]
		public BribeVexList<WorkFlowScheduleViewLocation> ScheduleViewLocations { get; set; }

		[FieldName("start-hour")]
		[RequiredField]
		public int? StartHour { get; set; }

		[FieldName("start-minute")]
		[RequiredField]
		public int? StartMinute { get; set; }

		[FieldName("work-flow-application")]
		[RequiredField]
		public WorkFlowApplication WorkFlowApplication { get; set; }
		#endregion
		
		#region Constructors
		public WorkFlowScheduleView() 
		{
			// Both collections are created up front so that serialization can read
			// ScheduleViewLocations.Count without a null check.
			ScheduleViewFields = new BribeVexList<WorkFlowScheduleViewField>();
			ScheduleViewLocations = new BribeVexList<WorkFlowScheduleViewLocation>();
		}
		
		/// <summary>
		/// Sets every required value in one call so the full VariableString finds each one
		/// assigned; both collections start empty.
		/// </summary>
		public WorkFlowScheduleView(int blockRange, int endHour, int endMinute, string name,
			                        bool rangeTimeFormat, int startHour, int startMinute, WorkFlowApplication workFlowApplication) 
		{
			ScheduleViewFields = new BribeVexList<WorkFlowScheduleViewField>();
			ScheduleViewLocations = new BribeVexList<WorkFlowScheduleViewLocation>();
			BlockRange = blockRange;
			EndHour = endHour;
			EndMinute = endMinute;
			Name = name;
			RangeTimeFormat = rangeTimeFormat;
			StartHour = startHour;
			StartMinute = startMinute;
			WorkFlowApplication = workFlowApplication;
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
			
			// Nullable ints are printed through ToString, so a block range of 30 and an end time
			// of 17:45 produce "block-range=30&end-hour=17&end-minute=45".
			results.AppendFormat("block-range={0}", BlockRange.ToString());
			results.AppendFormat("&end-hour={0}", EndHour.ToString());
			results.AppendFormat("&end-minute={0}", EndMinute.ToString());
			results.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
			// RangeTimeFormat is read through Value, which throws InvalidOperationException when
			// it holds no value; a set flag prints as "True" or "False".
			results.AppendFormat("&range-time-format={0}", RangeTimeFormat.Value);
			results.AppendFormat("&start-hour={0}", StartHour.ToString());
			results.AppendFormat("&start-minute={0}", StartMinute.ToString());
			results.AppendFormat("&work-flow-application={0}", this.WorkFlowApplication.Id);
			
			// Locations are appended only when at least one exists, using the text that
			// ToApiAddString returns for the "schedule-view-locations" key.
			if(ScheduleViewLocations.Count > 0) 
			{
				results.Append(ScheduleViewLocations.ToApiAddString<WorkFlowScheduleViewLocation>("schedule-view-locations"));
			}
			
			return results.ToString();
		}

		internal string VariableString(params string[] fields) 
		{
			var results = new StringBuilder();

			// Requested names must match exactly; each match appends a pair prefixed with '&' and
			// unknown names are skipped, so the result follows the caller's order.
			foreach(var f in fields) 
			{
				if( f == "BlockRange")		
				{
					results.AppendFormat("&block-range={0}", BlockRange.ToString());
					continue;
				}
				
				if ( f == "EndHour")
				{
					results.AppendFormat("&end-hour={0}", EndHour.ToString());
					continue;
				}
				
				if ( f == "EndMinute")
				{
					results.AppendFormat("&end-minute={0}", EndMinute.ToString());
					continue;
				}
				
				if ( f == "Name")	
				{
					results.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
					continue;
				}
				
				if ( f == "RangeTimeFormat")	
				{
					results.AppendFormat("&range-time-format={0}", RangeTimeFormat.ToString());
					continue;
				}
				
				if ( f == "StartHour")
				{
					results.AppendFormat("&start-hour={0}", StartHour.ToString());
					continue;
				}
				
				if ( f == "StartMinute")
				{
					results.AppendFormat("&start-minute={0}", StartMinute.ToString());
					continue;
				}
				
				if ( f == "WorkFlowApplication")	
				{
					results.AppendFormat("&work-flow-application={0}", this.WorkFlowApplication.Id);
					continue;
				}
				
				// Unlike the full form, this branch appends the locations text even when the list
				// is empty, and leaves that output to ToApiAddString.
				if ( f == "ScheduleViewLocations")
				{
					results.Append(ScheduleViewLocations.ToApiAddString<WorkFlowScheduleViewLocation>("schedule-view-locations"));
					continue;
				}
			}
			
			return results.ToString();
		}		
		#endregion
		
		internal static string Path
		{
			get { return "work-flow/schedule-views"; }
		}

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
