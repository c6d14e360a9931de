using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// Patient resource sent to the service as form-encoded fields. The master patient index and
	/// name are required and are always written by the full VariableString.
	/// </summary>
	[Serializable]
	[ElementType("patient")]
	public class Patient : Resource, IUpdatable, ICustomAttributes
	{
		#region Constructors

		public Patient()
		{
			Attributes = new BribeVexList<ResourceAttribute>();
			PatientSchedules = new BribeVexList<PatientSchedule>();
			PatientVisits = new BribeVexList<PatientVisit>();
		}

		public Patient(string masterPatientIndex, string name)
		{
			Attributes = new BribeVexList<ResourceAttribute>();
			PatientSchedules = new BribeVexList<PatientSchedule>();
			PatientVisits = new BribeVexList<PatientVisit>();

			MasterPatientIndex = masterPatientIndex;
			Name = name;
		}

		#endregion // Constructors

		#region State

		[FieldName("food-allergy")]
		public string FoodAllergy { get; set; }

		[FieldName("med-allergy")]
		public string MedAllergy { get; set; }

		[FieldName("other-allergy")]
		public string OtherAllergy { get; set; }

		[FieldName("attributes")]
		public BribeVexList<ResourceAttribute> Attributes { get; set; }

		[FieldName("date-of-birth")]
		public ApiDate DateOfBirth { get; set; }

		[RequiredField]
		[FieldName("master-patient-index")]
		public string MasterPatientIndex { get; set; }

		[RequiredField]
		[FieldName("name")]
		public string Name { get; set; }

		[FieldName("gender")]
		public Gender Gender { get; set; }

		[FieldName("patient-schedules")]
		public BribeVexList<PatientSchedule> PatientSchedules { get; protected set; }

		[FieldName("patient-visits")]
		public BribeVexList<PatientVisit> PatientVisits { get; protected set; }

		[FieldName("photo")]
		public BinaryData Photo { get; set; }

		[FieldName("track-history")]
		[Obsolete("Deprecated in 5.0")]
		public bool? TrackHistory { get; set; }

		#endregion // State


		internal static string Path
		{
			get { return "patients"; }
		}

		string IUpdatable.VariableString()
		{
			return VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return VariableString(fields);
		}

		/// <summary>
		/// Builds the full create or update body. Name and master patient index are always written,
		/// while optional fields are written only when set. Every pair starts with "&amp;", so
		/// callers must tolerate or strip the leading separator.
		/// </summary>
		internal string VariableString()
		{
			var builder = new StringBuilder();

			// Uri.EscapeDataString throws ArgumentNullException on null, so Name and
			// MasterPatientIndex must be set before this is called.
			builder.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
			builder.AppendFormat("&master-patient-index={0}", System.Uri.EscapeDataString(MasterPatientIndex));

			if (!string.IsNullOrEmpty(FoodAllergy))
			{
				builder.AppendFormat("&food-allergy={0}", System.Uri.EscapeDataString(FoodAllergy));
			}

			if (!string.IsNullOrEmpty(MedAllergy))
			{
				builder.AppendFormat("&med-allergy={0}", System.Uri.EscapeDataString(MedAllergy));
			}

			if (!string.IsNullOrEmpty(OtherAllergy))
			{
				builder.AppendFormat("&other-allergy={0}", System.Uri.EscapeDataString(OtherAllergy));
			}

			ResourceAttribute.ApplyAttributesToVariableString(builder, Attributes);

			// A date at or below ApiDate.Minimum is treated as unset and omitted.
			if (DateOfBirth != null && DateOfBirth > ApiDate.Minimum)
			{
				builder.AppendFormat("&date-of-birth={0}", DateOfBirth.ToString());
			}

			// Gender, Photo and the other linked resources are sent by Id only. A linked resource
			// with an empty Id is left out rather than sent blank.
			if (Gender != null && !string.IsNullOrEmpty(Gender.Id))
			{
				builder.AppendFormat("&gender={0}", Gender.Id);
			}

			if (Photo != null && !string.IsNullOrEmpty(Photo.Id))
			{
				builder.AppendFormat("&photo={0}", Photo.Id);
			}

			if (TrackHistory.HasValue)
			{
				// bool.ToString yields "True" or "False", capitalised.
				builder.AppendFormat("&track-history={0}", TrackHistory.Value.ToString());
			}

			return builder.ToString();
		}

		/// <summary>
		/// Writes only the named fields, in the order given. Names are matched against property
		/// names exactly, not against wire names, and unknown names are skipped silently. Unlike
		/// the full form there are no null or empty guards here, so a listed field that is null
		/// throws.
		/// </summary>
		internal string VariableString(params string[] fields)
		{
			var result = new StringBuilder();

			foreach (var field in fields)
			{
				if (field == "FoodAllergy")
				{
					result.AppendFormat("&food-allergy={0}", System.Uri.EscapeDataString(FoodAllergy));
				}
				else if (field == "MedAllergy")
				{
					result.AppendFormat("&med-allergy={0}", System.Uri.EscapeDataString(MedAllergy));
				}
				else if (field == "OtherAllergy")
				{
					result.AppendFormat("&other-allergy={0}", System.Uri.EscapeDataString(OtherAllergy));
				}
				else if (field == "Attributes")
				{
					ResourceAttribute.ApplyAttributesToVariableString(result, Attributes);
				}
				else if (field == "DateOfBirth")
				{
					result.AppendFormat("&date-of-birth={0}", DateOfBirth.ToString());
				}
				else if (field == "MasterPatientIndex")
				{
					result.AppendFormat("&master-patient-index={0}", System.Uri.EscapeDataString(MasterPatientIndex));
				}
				else if (field == "Name")
				{
					result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
				}
				else if (field == "Gender")
				{
					result.AppendFormat("&gender={0}", Gender.Id);
				}
				else if (field == "Photo")
				{
					result.AppendFormat("&photo={0}", Photo.Id);
				}
				else if (field == "TrackHistory")
				{
					result.AppendFormat("&track-history={0}", TrackHistory.Value.ToString());
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// Deletes the Patient with the given master patient index.
		/// </summary>
		/// <param name="connection">API connection object</param>
		/// <param name="masterPatientIndex">Patient's master patient index</param>
		/// <remarks>
		/// API 2.0 POST method <c>/api/2.0/rest/patients/by-master-patient-index/{master-patient-index}/delete</c>
		/// </remarks>
		/// <returns>Connection response</returns>
		/// <exception cref="ArgumentNullException">If masterPatientIndex is null</exception>
		/// <exception cref="ArgumentException">If masterPatientIndex is empty</exception>
		[ApiMethod("/api/2.0/rest/patients/by-master-patient-index/{master-patient-index}/delete", ApiRequestType.Post)]
		public static Task<BribeVexResponse> DeleteByMasterPatientIndex(IApiConnection connection, string masterPatientIndex)
		{
			if (masterPatientIndex == null)
			{
				throw new ArgumentNullException("masterPatientIndex");
			}

			if (masterPatientIndex == string.Empty)
			{
				throw new ArgumentException("Master Patient Index is required for this operation.");
			}

			// The index is escaped before it is placed in the path, so values containing "/" or
			// spaces still address a single patient.
			return DeleteById<Patient>(connection, string.Format("by-master-patient-index/{0}", System.Uri.EscapeDataString(masterPatientIndex)));
		}

		/// <summary>
		/// The service version picks the protocol. Versions before 4.7 get the 1.2 form post with
		/// legacy field names. Later versions get a multipart post, which is needed because Photo
		/// may carry a file.
		/// </summary>
		public static Task<BribeVexResponse> CheckIn(IApiConnection connection, CheckInProperties properties)
		{
			if (connection.GetBribeVexVersion() < BribeVexVersions.Version47)
			{
				return connection.Post(string.Format("{0}customer/check-in.{1}", connection.RestUrl("1.2"), connection.Serializer.Extension), properties.GetCreateString12(), 0);
			}
			else
			{
				return connection.MultiPartPost(string.Format("{0}check-in.{1}", connection.RestUrl((Type)null), connection.Serializer.Extension), properties.GetParameters());
			}
		}

		/// <summary>
		/// Before 4.7 checkout is a 1.2 form post. From 4.7 on it is done by deleting the patient's
		/// visit by master patient index.
		/// </summary>
		public static Task<BribeVexResponse> CheckOut(IApiConnection connection, string masterPatientIndex)
		{
			if (connection.GetBribeVexVersion() < BribeVexVersions.Version47)
			{
				return connection.Post(string.Format("{0}customer/check-out.{1}", connection.RestUrl("1.2"), connection.Serializer.Extension), string.Format("masterPatientIndex={0}", System.Uri.EscapeDataString(masterPatientIndex)), 0);
			}
			else
			{
				return PatientVisit.DeleteByMasterPatientIndex(connection, masterPatientIndex);
			}
		}

		/// <summary>
		/// Loads a patient resource from BribeVex by masterPatientIndex.
		/// </summary>
		/// <param name="connection">BribeVex API connection</param>
		/// <param name="masterPatientIndex">Patient's master patient index.</param>
		/// <param name="convention">API Collection Convention</param>
		/// <returns>Data response containing a patient resource.</returns>
		[ApiMethod("/api/2.0/rest/patients/by-master-patient-index/{master-patient-index}", ApiRequestType.Get)]
		public static Task<BribeVexDataResponse<Patient>> LoadByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, ApiCollectionConvention<Patient> convention = null)
		{
			return Load<Patient>(connection, string.Format("by-master-patient-index/{0}", System.Uri.EscapeDataString(masterPatientIndex)), convention);
		}

		/// <summary>
		/// Updates a patient resource in BribeVex by masterPatientIndex.
		/// Any non-set fields will not be updated.
		/// </summary>
		/// <param name="connection">BribeVex API connection.</param>
		/// <param name="masterPatientIndex">Id to update, is a required parameter.</param>
		/// <param name="fieldsToUpdate">List of fields to update. Only pass in fields that need to be set as having a value.</param>
		/// <returns>Connection response.</returns>
		[ApiMethod("/api/2.0/rest/patients/by-master-patient-index/{master-patient-index}", ApiRequestType.Post)]
		public static Task<BribeVexResponse> UpdateByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, List<Tuple<string, object>> fieldsToUpdate)
		{
			// A null list is rejected here, but an empty list passes through to UpdateById.
			if (fieldsToUpdate == null)
			{
				throw new ArgumentNullException("fieldsToUpdate", "Field and value dictionary passed in is null.");
			}

			// Each field name and value pair is validated against Patient's fields before the
			// request is built.
			ValidateFields(connection, typeof(Patient), fieldsToUpdate);
			return UpdateById<Patient>(connection, string.Format("by-master-patient-index/{0}", System.Uri.EscapeDataString(masterPatientIndex)), fieldsToUpdate);
		}

		/// <summary>
		/// Updates a patient resource in BribeVex by masterPatientIndex.
		/// All the fields specified in the fieldsToUpdate list are synced with the matching fields in the resource.
		/// Any non-set fields that are passed in will be set to empty or null.
		/// </summary>
		/// <param name="connection">BribeVex API connection.</param>
		/// <param name="masterPatientIndex">Id to update, is a required parameter.</param>
		/// <param name="fieldsToUpdate">List of fields to update. All the fields specified in this list are synced with the resource.</param>
		/// <returns>Connection response.</returns>
		[ApiMethod("/api/2.0/rest/patients/by-master-patient-index/{master-patient-index}", ApiRequestType.Post)]
		public Task<BribeVexResponse> UpdateByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, List<string> fieldsToUpdate)
		{
			if (fieldsToUpdate == null)
			{
				throw new ArgumentNullException("fieldsToUpdate", "Field list passed in is null.");
			}

			ValidateFields(connection, fieldsToUpdate.ToArray());
			return UpdateById<Patient>(connection, string.Format("by-master-patient-index/{0}", System.Uri.EscapeDataString(masterPatientIndex)), fieldsToUpdate);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
