using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Round History resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("round-history")]
	public class RoundHistory : Resource, IUpdatable
	{
		/// <summary>
		/// A specific Staff which completed the round.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("staff"), RequiredField]
		public Staff StaffRounder { get; set; }

		/// <summary>
		/// A specific Patient that the round was completed on.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("patient-visit"), RequiredField]
		public PatientVisit PatientVisitObserved { get; set; }

		/// <summary>
		/// A specific Patient Visit Type that is associated with the round.
		///
		/// Available from 5.2
		/// </summary>
		[FieldName("patient-visit-type")]
		public PatientVisitType PatientVisitType { get; set; }

		/// <summary>
		/// The time when the round was started being entered.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("round-entry-start-time"), RequiredField]
		public ApiDateTime RoundStartTime { get; set; }

		/// <summary>
		/// The time when the round was completed entering.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("round-entry-end-time"), RequiredField]
		public ApiDateTime RoundEndTime { get; set; }

		/// <summary>
		/// A specific Location that the round took place.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("round-location"), RequiredField]
		public Location RoundLocation { get; set; }

		/// <summary>
		/// A specific Location that the Patient Visit was located in at the time of the round.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("patient-visit-rtls-location")]
		public Location PatientLocation { get; set; }

		/// <summary>
		/// A specific Location that the Staff member was located in at the time of the round being started.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("staff-rtls-location")]
		public Location StaffLocation { get; set; }

		/// <summary>
		/// A flag indicating if the user manually set the location of the round instead of letting BribeVex set it automatically.
		///
		/// Available from 4.4.6.
		/// </summary>
		[FieldName("location-manually-set")]
		public bool? ManualLocationSet { get; set; }

		/// <summary>
		/// A flag indicating if the staff member was in proximity to the patient when the round was entered.
		///
		/// Available from 5.1.
		/// </summary>
		[FieldName("in-proximity")]
		public bool? InProximity { get; set; }

		/// <summary>
		/// The RSSI value collected at the time of entering the round, if a Proximity Device was in use.
		///
		/// Available from 5.1.
		/// </summary>
		[FieldName("proximity-rssi")]
		public int? ProximityRSSI { get; set; }

		/// <summary>
		/// Notes provided at the time of the round.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("notes"), AllowInvalidCharacters, Multiline]
		public string Notes { get; set; }

		/// <summary>
		/// A list of Round Discrepancies identified on this Round.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("round-discrepancies")]
		public BribeVexList<RoundDiscrepancy> RoundDiscrepancies { get; set; }

		/// <summary>
		/// A list of Round Findings identified on this Round.
		///
		/// Deprecated 5.6
		/// Available from 5.4
		/// </summary>
		[FieldName("round-findings")]
		public BribeVexList<RoundFinding> RoundFindings { get; set; }

		/// <summary>
		/// A specific Round Interval that the round took place.
		///
		/// Deprecated 5.6
		/// Available from 5.4
		/// </summary>
		[FieldName("round-interval")]
		public RoundInterval RoundInterval { get; set; }

		/// <summary>
		/// A list of Round Observations identified on this Round.
		///
		/// Removed in 5.4
		/// Available from 4.2 - 5.3.*
		/// </summary>
		[FieldName("round-observations"), Obsolete("Removed in BribeVex version 5.4")]
		public BribeVexList<RoundObservation> RoundObservations { get; set; }

		/// <summary>
		/// The number of minutes configured to determined how frequently a staff member must round on the patient.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("round-frequency-minutes"), RequiredField]
		public int RoundFrequencyMinutes { get; set; }

		/// <summary>
		/// The number of nanoseconds that the round is past due according to the associated Round Interval's warning duration and unit configuration.
		/// <para>
		/// This field will remain 0 nanosecond until the round is completed, so you'll need to query for Patients or Patient Visits to get overdue nanoseconds as of the current moment. This is stored as a Nanosecond integer.
		/// </para>
		///
		/// Available from 5.4.2
		/// </summary>
		[FieldName("nanoseconds-overdue")]
		public long? NanosecondsOverdue { get; set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundHistory"/> class.
		/// </summary>
		public RoundHistory() : base()
		{

		}

		#region Methods

		/// <summary>
		/// Requests a list of most recent <see cref="RoundHistory"/> resources for patients in given <see cref="Department"/> ids based on the specified search criteria.
		/// Returned list is ordered by round time descending.
		///
		/// <para>API Internal Method</para>
		///
		/// <para>Specific API Client Conventions</para>
		/// Start Date/Time | Ignored
		/// ---|---
		/// **End Date/Time** | Applied
		/// PatientID | Ignored
		/// EncounterID | Ignored
		/// Patient Inclusion | Ignored
		/// MRN Inclusion | Ignored
		///
		/// *This is a RAILS exclusive method.*
		///
		/// Available from 5.4
		///
		/// </summary>
		/// <param name="connection"> The connection to request the resources from. </param>
		/// <param name="departmentIds"> A list containing the ids of departments to request round histories from. </param>
		/// <param name="convention">The convention to follow with this request. Please <see cref="ApiCollectionConvention{TResource}.Default"/> to create a default collection convention or use null to represent empty parameters.</param>
		/// <param name="roundTypeIds">An optional list of TypeIds to filter on when requesting.</param>
		/// <returns>The response from requesting.</returns>
		[ApiMethod("/api/internal/rest/history/rounds/most-recent-per-patient-by-department", ApiRequestType.Get)]
		public static Task<BribeVexDataListResponse<RoundHistory>> MostRecentPerPatientByDepartment(IApiConnection connection, List<string> departmentIds, ApiCollectionConvention<RoundHistory> convention = null, List<string> roundTypeIds = null)
		{
			// When no convention is passed, the shared default is used, and the lines below then
			// set its AdditionalParameters directly.
			if (convention == null) { convention = ApiCollectionConvention<RoundHistory>.Default; }
			// Each department id becomes its own repeated "&department=" pair, and ids are not
			// escaped. For ids "a" and "b" this gives "&department=a&department=b". An empty list
			// adds no department filter, and a null list throws.
			convention.AdditionalParameters = string.Join("", departmentIds.Select(x => "&department=" + x));
            // Round type filters are appended after the department pairs, so they add to the
            // department list rather than replacing it.
            if(roundTypeIds != null)
            {
                convention.AdditionalParameters += string.Join("", roundTypeIds.Select(x => "&round-type=" + x));
            }

			// The URL is the REST root, then "history/rounds", then the action name, then the
			// serializer's extension, for example
			// ".../history/rounds/most-recent-per-patient-by-department.json".
			return connection.GetResourceList<RoundHistory>(connection.RestUrl(typeof(RoundHistory)) + Path + "/most-recent-per-patient-by-department." + connection.Serializer.Extension, convention);
		}

        /// <summary>
        /// Requests a list of most recent <see cref="RoundHistory"/> resources for patients being rounded on with the given <see cref="Staff"/> ids based on the specified search criteria.
        /// Returned list is ordered by round time descending.
        ///
        /// <para>API Internal Method</para>
        ///
        /// <para>Specific API Client Conventions</para>
        /// Start Date/Time | Ignored
        /// ---|---
        /// **End Date/Time** | Applied
        /// PatientID | Ignored
        /// EncounterID | Ignored
        /// Patient Inclusion | Ignored
        /// MRN Inclusion | Ignored
        ///
        /// *This is a RAILS exclusive method.*
        ///
        /// Available from 5.4
        ///
        /// </summary>
        /// <param name="connection"> The connection to request the resources from. </param>
        /// <param name="roundingStaffIds"> A list containing the ids of staff to request round histories from. </param>
        /// <param name="convention">The convention to follow with this request. Please <see cref="ApiCollectionConvention{TResource}.Default"/> to create a default collection convention or use null to represent empty parameters.</param>
        /// <param name="roundTypeIds">An optional list of TypeIds to filter on when requesting.</param>
        /// <returns>The response from requesting.</returns>
        [ApiMethod("/api/internal/rest/history/rounds/most-recent-per-patient-by-rounder", ApiRequestType.Get)]
        public static Task<BribeVexDataListResponse<RoundHistory>> MostRecentPerPatientByRounder(IApiConnection connection, List<string> roundingStaffIds, ApiCollectionConvention<RoundHistory> convention = null, List<string> roundTypeIds = null)
        {
            // When no convention is passed, the shared default is used, and the lines below then
            // set its AdditionalParameters directly.
            if (convention == null) { convention = ApiCollectionConvention<RoundHistory>.Default; }
            // Each staff id becomes its own repeated "&rounder=" pair, and ids are not escaped. An
            // empty list adds no rounder filter, and a null list throws.
            convention.AdditionalParameters = string.Join("", roundingStaffIds.Select(x => "&rounder=" + x));
            if (roundTypeIds != null)
            {
                convention.AdditionalParameters += string.Join("", roundTypeIds.Select(x => "&round-type=" + x));
            }

            // The action name differs from the department query, but the URL is built the same
            // way.
            return connection.GetResourceList<RoundHistory>(connection.RestUrl(typeof(RoundHistory)) + Path + "/most-recent-per-patient-by-rounder." + connection.Serializer.Extension, convention);
        }

        #endregion

        #region IUpdatable

		string IUpdatable.VariableString()
		{
			return VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return VariableString(fields);
		}

		/// <summary>
		/// Builds the full form body for this round. The staff, patient visit, both times and the
		/// round location are always written, so a null on any of them throws. Optional fields are
		/// written only when set.
		/// </summary>
		internal new string VariableString()
		{
			StringBuilder sb = new StringBuilder();
			// Ids and times are escaped with Uri.EscapeDataString. Location ids below are written
			// unescaped.
			sb.AppendFormat("&staff={0}", System.Uri.EscapeDataString(StaffRounder.Id));
			sb.AppendFormat("&patient-visit={0}", System.Uri.EscapeDataString(PatientVisitObserved.Id));
			sb.AppendFormat("&round-entry-start-time={0}", System.Uri.EscapeDataString(RoundStartTime.ToString()));
			sb.AppendFormat("&round-entry-end-time={0}", System.Uri.EscapeDataString(RoundEndTime.ToString()));
			// The frequency is an int, so it is always sent, and 0 goes out as "0".
			sb.AppendFormat("&round-frequency-minutes={0}", RoundFrequencyMinutes.ToString());
			sb.AppendFormat("&round-location={0}", RoundLocation.Id);
			if (PatientLocation?.Id != null) { sb.AppendFormat("&patient-visit-rtls-location={0}", PatientLocation.Id); }
			if (PatientVisitType?.Id != null) { sb.AppendFormat("&patient-visit-type={0}", PatientVisitType.Id); }
			if (StaffLocation?.Id != null) { sb.AppendFormat("&staff-rtls-location={0}", StaffLocation.Id); }
			// bool.ToString() yields "True" or "False", capitalised.
			if (ManualLocationSet != null) { sb.AppendFormat("&location-manually-set={0}", ManualLocationSet.Value.ToString()); }
			if (InProximity != null) { sb.AppendFormat("&in-proximity={0}", InProximity.Value.ToString()); }
			if (ProximityRSSI != null) { sb.AppendFormat("&proximity-rssi={0}", ProximityRSSI.ToString()); }
			// Empty notes are skipped just like null notes, so this method cannot clear existing
			// notes.
			if (!string.IsNullOrEmpty(Notes)) { sb.AppendFormat("&notes={0}", System.Uri.EscapeDataString(Notes)); }
			// Lists are sent only when they hold at least one item, so an empty list leaves the
			// server's list unchanged.
			if (RoundDiscrepancies?.Count > 0) { sb.Append(RoundDiscrepancies.ToApiAddString("round-discrepancies")); }
			// Observations are still sent when present, even though the property is marked
			// obsolete.
			if (RoundObservations?.Count > 0) { sb.Append(RoundObservations.ToApiAddString("round-observations")); }
			if (RoundFindings?.Count > 0) { sb.Append(RoundFindings.ToApiAddString("round-findings")); }
			if (RoundInterval?.Id != null) { sb.AppendFormat("&round-interval={0}", RoundInterval.Id); }
			if (NanosecondsOverdue != null) { sb.AppendFormat("&nanoseconds-overdue={0}", NanosecondsOverdue.Value.ToString()); }

			return sb.ToString();
		}

		/// <summary>
		/// Writes only the named properties, in the order they are given. Each name must match a C#
		/// property name exactly. A named field that is null throws instead of being skipped.
		/// </summary>
		internal new string VariableString(params string[] fields)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var field in fields)
			{
				switch (field)
				{
					case "StaffRounder": sb.AppendFormat("&staff={0}", System.Uri.EscapeDataString(StaffRounder.Id)); break;
					case "PatientVisitObserved": sb.AppendFormat("&patient-visit={0}", System.Uri.EscapeDataString(PatientVisitObserved.Id)); break;
					// This key is not escaped here, while the staff and patient-visit ids above
					// are.
					case "PatientVisitType": sb.AppendFormat("&patient-visit-type={0}", PatientVisitType.Id); break;
					case "RoundStartTime": sb.AppendFormat("&round-entry-start-time={0}", System.Uri.EscapeDataString(RoundStartTime.ToString())); break;
					case "RoundEndTime": sb.AppendFormat("&round-entry-end-time={0}", System.Uri.EscapeDataString(RoundEndTime.ToString())); break;
					case "RoundFrequencyMinutes": sb.AppendFormat("&round-frequency-minutes={0}", RoundFrequencyMinutes.ToString()); break;
					case "RoundLocation": sb.AppendFormat("&round-location={0}", RoundLocation.Id); break;
					case "PatientLocation": sb.AppendFormat("&patient-visit-rtls-location={0}", PatientLocation.Id); break;
					case "StaffLocation": sb.AppendFormat("&staff-rtls-location={0}", StaffLocation.Id); break;
					case "ManualLocationSet": sb.AppendFormat("&location-manually-set={0}", ManualLocationSet.Value.ToString()); break;
					case "InProximity": sb.AppendFormat("&in-proximity={0}", InProximity.Value.ToString()); break;
					// The nullable's ToString() writes an empty value when the RSSI is null,
					// without throwing.
					case "ProximityRSSI": sb.AppendFormat("&proximity-rssi={0}", ProximityRSSI.ToString()); break;
					case "Notes": sb.AppendFormat("&notes={0}", System.Uri.EscapeDataString(Notes)); break;
					case "RoundDiscrepancies": sb.Append(RoundDiscrepancies.ToApiAddString("round-discrepancies")); break;
					case "RoundObservations": sb.Append(RoundObservations.ToApiAddString("round-observations")); break;
					case "RoundFindings": sb.Append(RoundFindings.ToApiAddString("round-findings")); break;
					case "RoundInterval": sb.AppendFormat("&round-interval={0}", RoundInterval.Id); break;
					case "NanosecondsOverdue": sb.AppendFormat("&nanoseconds-overdue={0}", NanosecondsOverdue.Value.ToString()); break;
					// Unknown names are ignored, so a misspelt field is silently dropped from the
					// update.
					default: continue;
				}
			}

			return sb.ToString();
		}

		#endregion

		#region Statics

		/// <summary>
		/// Gets the URL fragment for this Resource type.
		/// </summary>
		internal static new string Path
		{
			get
			{
				// Combined with the REST root, this gives URLs such as ".../history/rounds/...".
				return "history/rounds";
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The version is ignored, and every server version is sent to the internal API.
		/// </summary>
		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}

		#endregion
	}
}
