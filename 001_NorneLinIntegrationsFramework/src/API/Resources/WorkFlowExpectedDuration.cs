/*
 * Holds the expected time a milestone takes within a work flow type and writes it as form-style
 * key=value pairs for create and update calls. The parameterless VariableString writes the full
 * set of values, and the overload writes only the named properties. The explicit IUpdatable
 * members forward to these internal methods, so callers holding the interface get the same output.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-expected-duration")]
	[Serializable]
	public class WorkFlowExpectedDuration : Resource, IUpdatable
	{
		#region Properties
		[FieldName("expected-duration")]
		public long? ExpectedDuration { get; set; }

		/// <summary>
		/// The setter is limited to this class and derived ones, and neither VariableString writes
		/// this value, so it only ever arrives from server data.
		/// </summary>
		[FieldName("expected-duration-in-milliseconds")]
		public long? ExpectedDurationInMilliseconds { get; protected set; }

		[FieldName("expected-duration-unit")]
		public TimeDurationUnit ExpectedDurationUnit { get; set; }

		[FieldName("milestone")]
		[RequiredField]
		public Milestone Milestone { get; set; }

		[FieldName("work-flow-type")]
		[RequiredField]
		public WorkFlowType WorkFlowType { get; set; }
		#endregion

		#region Constructors
		public WorkFlowExpectedDuration() 
		{
		}

		public WorkFlowExpectedDuration(Milestone milestone, WorkFlowType workFlowType) 
		{
			Milestone = milestone;
			WorkFlowType = workFlowType;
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

			// Milestone and WorkFlowType are read without a null check, so both must be assigned
			// before serializing; with Ids 5 and 9 the output starts
			// "milestone=5&work-flow-type=9".
			results.AppendFormat("milestone={0}", Milestone.Id);
			results.AppendFormat("&work-flow-type={0}", WorkFlowType.Id);

			if(ExpectedDuration !=  null) 
			{
				results.AppendFormat("&expected-duration={0}", ExpectedDuration.ToString());
			}

			// The unit is sent only when it exists and has a non-empty Id, so a unit left null is
			// simply left out.
			if(ExpectedDurationUnit != null && !string.IsNullOrEmpty(ExpectedDurationUnit.Id)) 
			{
				results.AppendFormat("&expected-duration-unit={0}", ExpectedDurationUnit.Id);
			}

			return results.ToString();
		}

		internal string VariableString(params string[] fields) 
		{
			var results = new StringBuilder();

			// Each name must match a property name exactly, including case; unknown names are
			// skipped and a repeated name writes its pair twice. Every pair starts with '&', so
			// ["ExpectedDuration"] with 30 gives "&expected-duration=30".
			foreach(var f in fields) 
			{
				if ( f == "Milestone")	
				{
					results.AppendFormat("&milestone={0}", Milestone.Id);
					continue;
				}
				
				if ( f == "WorkFlowType")	
				{
					results.AppendFormat("&work-flow-type={0}", WorkFlowType.Id);
					continue;
				}
				
				if ( f == "ExpectedDuration")	
				{
					results.AppendFormat("&expected-duration={0}", ExpectedDuration.ToString());
					continue;
				}
				
				if ( f == "ExpectedDurationUnit")	
				{
					results.AppendFormat("&expected-duration-unit={0}", ExpectedDurationUnit.Id);
					continue;
				}
			}

			return results.ToString();
		}
		#endregion
		
		internal static string Path
		{
			get { return "work-flow/expected-durations"; }
		}

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
