/*
 * Patient task definition that can be tied to a patient visit type, stored at
 * "task-definitions/patient-tasks". Both builders extend the base TaskDefinition fragment with the
 * visit type id. LoadAllMyTasks fetches the list found under the "my" sub-path.
 */
using System;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[Serializable]
	[ElementType("patient-task-definition")]
	public class PatientTaskDefinition : TaskDefinition, IUpdatable
	{
		[FieldName("patient-visit-type")]
		public PatientVisitType PatientVisitType { get; set; }

		public PatientTaskDefinition()
		{
		}

		public PatientTaskDefinition(string name)
			: base(name)
		{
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
			// Skipped when the type or its Id is missing or empty, so a blank type never produces
			// an empty parameter.
			if (PatientVisitType != null && !string.IsNullOrEmpty(PatientVisitType.Id))
			{
				result.AppendFormat("&patient-visit-type={0}", PatientVisitType.Id);
			}

			return result.ToString();
		}

		internal override string VariableString(params string[] fields)
		{
			var result = new StringBuilder(base.VariableString(fields));

			foreach (var field in fields)
			{
				if (field == "PatientVisitType")
				{
					// Written whenever "PatientVisitType" is listed, so PatientVisitType must be
					// non-null at that point.
					result.AppendFormat("&patient-visit-type={0}", PatientVisitType.Id);
				}
			}

			return result.ToString();
		}

		internal static string Path
		{
			get { return "task-definitions/patient-tasks"; }
		}

		[ApiMethod("/api/2.0/rest/task-definitions/patient-tasks/my", ApiRequestType.Get)]
		public static Task<BribeVexDataListResponse<PatientTaskDefinition>> LoadAllMyTasks(IApiConnection connection, ApiCollectionConvention<PatientTaskDefinition> convention = null)
		{
			// CreateByIdUrl with "my" builds the path ending in "my". The serializer's extension
			// is appended after a dot before the list is requested.
			return connection.GetResourceList<PatientTaskDefinition>(string.Format("{0}.{1}", connection.CreateByIdUrl<PatientTaskDefinition>("my"), connection.Serializer.Extension), convention);
		}
	}
}
