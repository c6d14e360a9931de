/*
 * Collects what is needed to check a patient in and renders it in one of two wire shapes:
 * GetParameters builds a name/value dictionary, and GetCreateString12 builds a URL-encoded form
 * body for the older 1.2 endpoint. Patient.CheckIn picks GetCreateString12 when the server is
 * below Version47 and otherwise posts GetParameters as multipart. The constructor sets the five
 * identifying values and the private on-active-visit choice. The other properties are optional,
 * and each path skips them when unset. The two renderings use different parameter names and cover
 * different subsets, so a new property must be added to each path that should send it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;


namespace NorneLin.Integrations.Framework.API.Resources
{
	public class CheckInProperties
	{
		public string MasterPatientIndex { get; set; }
		public string PatientName { get; set; }
		public string PatientVisitStatusId { get; set; }
		public string PatientVisitTypeId { get; set; }
		public string ShortName { get; set; }
		public ApiDate DateOfBirth { get; set; }
		public Sensor Sensor { get; set; }
		public string Notes { get; set; }
		/// <summary>
		/// Private and fixed to ERROR by the constructor; only GetCreateString12 reads it, sending
		/// the enum name as onActiveEncounter.
		/// </summary>
		private CheckInOnActivePatientVisit OnActivePatientVisit { get; set; }
		public bool? IsConfidential { get; set; }
		public string WorkflowApplicationId { get; set; }
		public string WorkflowTypeId { get; set; }
		public bool? CheckoutActivePatientVisit { get; set; }
		public bool? PerformSensorValidations {get; set;}
		public string AssignedLocationId {get; set;}
		public BinaryFile Photo {get; set;}

		public string PrimaryMDId { get; set; }
		public string PrimaryRNId { get; set; }
		public Gender Gender { get; set; }

		public string PatientScheduleId { get; set; }
		public ApiDateTime PatientScheduleStartDateTime { get; set; }
		public string PatientScheduleLocationId { get; set; }
		public string PatientAccountNumber { get; set; }

		public Dictionary<string, string> ExternalReferences { get; set; }

		/// <summary>
		/// GetCreateString12 needs masterPatientIndex, patientName and shortName non-null so they
		/// can be escaped, and both id arguments non-null for their prefix checks.
		/// </summary>
		public CheckInProperties(string masterPatientIndex
			, string patientName
			, string patientVisitStatusId
			, string patientVisitTypeId
			, string shortName)
		{
			MasterPatientIndex = masterPatientIndex;
			PatientName = patientName;
			PatientVisitStatusId = patientVisitStatusId;
			PatientVisitTypeId = patientVisitTypeId;
			ShortName = shortName;

			OnActivePatientVisit = CheckInOnActivePatientVisit.ERROR;
			// Keys are compared ordinally without case, so "Ward" and "ward" name the same
			// external reference.
			ExternalReferences = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gets a dictionary of name/value pairs that can be used to check in a Patient.
		/// </summary>
		/// <returns>Dictionary containing the parameters to be used in a client's check-in request.</returns>
		internal Dictionary<string, object> GetParameters()
		{
			// Optional values are added only after their null, empty or HasValue check, so an
			// unset property adds no key at all rather than an empty value.
			var parameters = new Dictionary<string, object>();
			parameters.Add("master-patient-index", MasterPatientIndex);
			parameters.Add("name", PatientName);
			parameters.Add("patient-visit-status", PatientVisitStatusId);
			parameters.Add("patient-visit-type", PatientVisitTypeId);
			parameters.Add("short-name", ShortName);

			if (DateOfBirth != null)
			{
				parameters.Add("date-of-birth", DateOfBirth.ToString("yyyy-MM-dd"));
			}

			// A sensor with an Id is sent by that Id alone; without one it is identified by label
			// and provider.
			if (Sensor != null)
			{
				if (Sensor.Id != null)
				{
					parameters.Add("sensor-id", Sensor.Id);
				}
				else
				{
					parameters.Add("sensor-label", Sensor.Label);
					parameters.Add("sensor-provider", Sensor.Provider);
				}
			}

			if (!string.IsNullOrEmpty(Notes))
			{
				parameters.Add("notes", Notes);
			}

			if (IsConfidential.HasValue)
			{
				// A bool formats as "True" or "False", and that text is what gets sent.
				parameters.Add("is-confidential", IsConfidential.ToString());
			}

			if (!string.IsNullOrEmpty(WorkflowApplicationId))
			{
				parameters.Add("work-flow-application", WorkflowApplicationId);
			}

			if (!string.IsNullOrEmpty(WorkflowTypeId))
			{
				parameters.Add("work-flow-type", WorkflowTypeId);
			}

			if (Photo != null)
			{
				// The BinaryFile object itself is stored here, not a string form of it.
				parameters.Add("photo", Photo);
			}

			if (CheckoutActivePatientVisit.HasValue)
			{
				parameters.Add("checkout-active-patient-visit", CheckoutActivePatientVisit.Value.ToString());
			}

			if (Gender != null)
			{
				parameters.Add("gender", Gender.Id);
			}
			
			if (PerformSensorValidations.HasValue)
			{
				parameters.Add("perform-sensor-validations", PerformSensorValidations.Value.ToString());
			}

			if (!string.IsNullOrEmpty(PrimaryMDId))
			{
				parameters.Add("primary-md", PrimaryMDId);
			}

			if (!string.IsNullOrEmpty(PrimaryRNId))
			{
				parameters.Add("primary-rn", PrimaryRNId);
			}

			if (!string.IsNullOrEmpty(AssignedLocationId))
			{
				parameters.Add("assigned-location", AssignedLocationId);
			}

			// Unlike the neighbouring checks, this one also skips an id made only of whitespace.
			if (!string.IsNullOrWhiteSpace(PatientScheduleId))
			{
				parameters.Add("patient-schedule", PatientScheduleId);
			}

			if (!string.IsNullOrEmpty(PatientAccountNumber))
			{
				parameters.Add("patient-account-number", PatientAccountNumber);
			}

			if (PatientScheduleStartDateTime != null)
			{
				parameters.Add("patient-schedule-start-date-time", PatientScheduleStartDateTime.ToString());
			}

			foreach (var key in ExternalReferences.Keys)
			{
				// Key and value are both percent-encoded. For example, key "bed no" with value "7"
				// becomes the entry "external-references.bed%20no" = "7", and the prefix keeps
				// these apart from the fixed names above.
				parameters.Add(string.Format("external-references.{0}", Uri.EscapeDataString(key)), Uri.EscapeDataString(ExternalReferences[key]));
			}

			return parameters;
		}
		
		/// <summary>
		/// Builds the body for the 1.2 customer/check-in endpoint, using camelCase names in a fixed
		/// order and starting with six values that are always present. Ids that begin with "Bx" are
		/// passed through IdConverter.DecodeID first; other ids are sent unchanged.
		/// </summary>
		internal string GetCreateString12()
		{
			var result = new StringBuilder();
			result.AppendFormat("masterPatientIndex={0}", Uri.EscapeDataString(MasterPatientIndex));
			result.AppendFormat("&name={0}", Uri.EscapeDataString(PatientName));
			result.AppendFormat("&encounterStatusId={0}", PatientVisitStatusId.StartsWith("Bx") ? IdConverter.DecodeID(PatientVisitStatusId) : PatientVisitStatusId);
			result.AppendFormat("&encounterTypeId={0}", PatientVisitTypeId.StartsWith("Bx") ? IdConverter.DecodeID(PatientVisitTypeId) : PatientVisitTypeId);
			result.AppendFormat("&onActiveEncounter={0}", OnActivePatientVisit);
			result.AppendFormat("&shortName={0}", Uri.EscapeDataString(ShortName));

			if (DateOfBirth != null)
			{
				result.AppendFormat("&dateOfBirth={0}", Uri.EscapeDataString(DateOfBirth.ToString("yyyy-MM-dd")));
			}

			// On this path the sensor is always sent as provider and label, even when Sensor.Id is
			// set, and both must be non-null to be escaped.
			if (Sensor != null)
			{
				result.AppendFormat("&tagSystemKey={0}", Uri.EscapeDataString(Sensor.Provider));
				result.AppendFormat("&tagExternalId={0}", Uri.EscapeDataString(Sensor.Label));
			}

			if (!string.IsNullOrEmpty(Notes))
			{
				result.AppendFormat("&notes={0}", Uri.EscapeDataString(Notes));
			}

			if (IsConfidential.HasValue)
			{
				result.AppendFormat("&confidential={0}", IsConfidential.ToString());
			}

			if (!string.IsNullOrEmpty(WorkflowApplicationId))
			{
				result.AppendFormat("&workFlowApplicationIds={0}", WorkflowApplicationId.StartsWith("Bx") ? IdConverter.DecodeID(WorkflowApplicationId) : WorkflowApplicationId);
			}

			if (!string.IsNullOrEmpty(WorkflowTypeId))
			{
				result.AppendFormat("&workFlowTypeIds={0}", WorkflowTypeId.StartsWith("Bx") ? IdConverter.DecodeID(WorkflowTypeId) : WorkflowTypeId);
			}
			
			return result.ToString();

		}
		
	}
}
