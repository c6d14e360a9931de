/*
 * Task schedule bound to one patient visit, stored at "task-schedules/patient-tasks". The
 * constructor passes the assignees, dates, pattern and definition to TaskSchedule and keeps the
 * visit itself. Both builders append the visit id after the base fragment.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[Serializable]
	[ElementType("patient-task-schedule")]
	public class PatientTaskSchedule : TaskSchedule, IUpdatable
	{
		[FieldName("patient-visit")]
		[RequiredField]
		public PatientVisit PatientVisit { get; set; }

		public PatientTaskSchedule()
		{
		}

		public PatientTaskSchedule(BribeVexList<FunctionalRole> assignees, ApiDateTime startDate, ApiDateTime endDate, string schedulePattern, TaskDefinition taskDefinition, PatientVisit patientVisit)
			: base(assignees, startDate, endDate, schedulePattern, taskDefinition)
		{
			PatientVisit = patientVisit;
		}

		string IUpdatable.VariableString()
		{
			return VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return VariableString(fields);
		}

		internal override string VariableString()
		{
			var result = new StringBuilder(base.VariableString());
			// Appended without a check, so the required PatientVisit must be set before saving.
			result.AppendFormat("&patient-visit={0}", PatientVisit.Id);
			return result.ToString();
		}

		internal override string VariableString(params string[] fields)
		{
			var result = new StringBuilder(base.VariableString(fields));

			foreach (var field in fields)
			{
				// Names other than "PatientVisit" add nothing beyond what the base builder's
				// output already holds.
				if (field == "PatientVisit")
				{
					result.AppendFormat("&patient-visit={0}", PatientVisit.Id);
				}
			}

			return result.ToString();
		}

		internal static string Path
		{
			get { return "task-schedules/patient-tasks"; }
		}
	}
}
