/*
 * Defines a named work flow type within an application, together with the expected milestone
 * durations it uses, and serializes the name, application and durations for requests. Both
 * constructors create the durations list, so it is non-null right after construction. That lets
 * VariableString check its Count directly.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-type")]
	[Serializable]
	public class WorkFlowType : Resource, IUpdatable
	{
		#region Properties
		[FieldName("name")]
		[RequiredField]
		public string Name { get; set; }
		
		[FieldName("work-flow-application")]
		[RequiredField]
		public WorkFlowApplication WorkFlowApplication { get; set; }
		
		/// <summary>
		/// Represents the expected duration for a milestone's in use by a work flow type.
		/// </summary>
		[FieldName("work-flow-expected-durations")]
		public BribeVexList<WorkFlowExpectedDuration> WorkFlowExpectedDurations { get; set; }
		#endregion

		#region Constructors
		public WorkFlowType() 
		{
			WorkFlowExpectedDurations = new BribeVexList<WorkFlowExpectedDuration>();
		}

		public WorkFlowType(string name, WorkFlowApplication workFlowApplication) 
		{
			Name = name;
			WorkFlowApplication = workFlowApplication;
			WorkFlowExpectedDurations = new BribeVexList<WorkFlowExpectedDuration>();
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

			// Name must be non-null for EscapeDataString and WorkFlowApplication must be set; the
			// name "Intake" with application 12 starts the output as
			// "name=Intake&work-flow-application=12".
			results.AppendFormat("name={0}", System.Uri.EscapeDataString(Name));
			results.AppendFormat("&work-flow-application={0}", this.WorkFlowApplication.Id);
			
			// The durations text from ToApiAddString is appended only when the list holds at least
			// one entry, so an empty list adds nothing.
			if(WorkFlowExpectedDurations.Count > 0) 
			{
				results.Append(WorkFlowExpectedDurations.ToApiAddString<WorkFlowExpectedDuration>("work-flow-expected-durations"));
			}

			return results.ToString();
		}

		internal string VariableString(params string[] fields) 
		{
			var results = new StringBuilder();

			foreach(var f in fields)
			{
				if ( f == "Name")	
				{
					results.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
					continue;
				}
				
				if ( f == "WorkFlowApplication")	
				{
					results.AppendFormat("&work-flow-application={0}", this.WorkFlowApplication.Id);
					continue;
				}
				
				// When the durations are requested by name, their text is appended whatever the
				// size of the list.
				if ( f == "WorkFlowExpectedDurations")	
				{
					results.Append(WorkFlowExpectedDurations.ToApiAddString<WorkFlowExpectedDuration>("work-flow-expected-durations"));
					continue;
				}
			}

			return results.ToString();
		}
		#endregion
		
		internal static string Path
		{
			get { return "work-flow/types"; }
		}

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
