/*
 * Scheduled-visit resource that ties a Patient to a location, staff, a procedure, workflow values
 * and start/end times, stored at "patient-schedules". Its two builders produce the URL-encoded
 * fragments sent on save. The full builder starts from the base fragment and adds each set value.
 * The field-list builder adds exactly the fields it is given. Servers below 5.1 are addressed
 * through the "internal" API version. Several members are marked Obsolete but are still serialized
 * whenever set.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[Serializable]
	[ElementType("patient-schedule")]
	public class PatientSchedule : ReferenceResource, IUpdatable
	{
		#region State

		[FieldName("end-date-time")]
		public ApiDateTime EndDateTime { get; set; }

		[FieldName("end-time")]
		[Obsolete("Use EndDateTime instead.")]
		public string EndTime { get; set; }

		[FieldName("expected-duration")]
		[Obsolete("Removed in 5.1.")]
		public string ExpectedDuration { get; set; }

		/// <summary>
		/// Required; both builders read Patient.Id without a null check, so the schedule must have
		/// a Patient before it is serialized.
		/// </summary>
		[RequiredField]
		[FieldName("patient")]
		public Patient Patient { get; set; }

		[FieldName("primary-md")]
		public Staff PrimaryMD { get; set; }

		[FieldName("primary-rn")]
		public Staff PrimaryRN { get; set; }

		/// <summary>
		/// Can only be set from this class or a subclass; the builders still send its Id when it is
		/// present.
		/// </summary>
		[FieldName("procedure")]
		public PatientScheduleProcedure Procedure { get; protected set; }

		[FieldName("procedure-name")]
		[AllowInvalidCharacters]
		public string ProcedureName { get; set; }

		[FieldName("schedule-start-date")]
		public ApiDateTime ScheduleStartDate { get; set; }

		[FieldName("schedule-start-time")]
		[Obsolete("Use StartDateTime instead.")]
		public ApiDateTime ScheduleStartTime { get; set; }

		[FieldName("scheduled-date")]
		[Obsolete("Use ScheduleStartDate instead.")]
		[AllowInvalidCharacters]
		public string ScheduledDate { get; set; }

		[FieldName("scheduled-location")]
		public Location ScheduledLocation { get; set; }

		[FieldName("secondary-staff-assignment")]
		public Staff SecondaryStaffAssignment { get; set; }

		[FieldName("staff-assignment")]
		public Staff StaffAssignment { get; set; }

		/// <summary>
		/// Required, though the two-argument constructor does not set it; the full builder sends it
		/// only when it is later than ApiDateTime.Minimum.
		/// </summary>
		[RequiredField]
		[FieldName("start-date-time")]
		public ApiDateTime StartDateTime { get; set; }

		[FieldName("start-time")]
		[Obsolete("Use ScheduleStartTime instead.")]
		public string StartTime { get; set; }

		[FieldName("work-flow-application")]
		public WorkFlowApplication WorkFlowApplication { get; set; }

		[FieldName("work-flow-type")]
		public WorkFlowType WorkFlowType { get; set; }

		#endregion // State

		public PatientSchedule()
		{
		}

		/// <summary>
		/// Sets the patient and the scheduled location and leaves the other required value,
		/// StartDateTime, to the caller.
		/// </summary>
		public PatientSchedule(Patient patient, Location scheduledLocation)
		{
			Patient = patient;
			ScheduledLocation = scheduledLocation;
		}

		internal static string Path
		{
			get { return "patient-schedules"; }
		}

		/// <summary>
		/// Servers older than Version51 get "internal"; newer ones get whatever the base resource
		/// reports.
		/// </summary>
		public override string GetApiVersion(Version bribeVexVersion)
		{
			if (bribeVexVersion < BribeVexVersions.Version51)
			{
				return "internal";
			}
			else
			{
				return base.GetApiVersion(bribeVexVersion);
			}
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
		/// Appends in a fixed order: the patient always, each reference only when non-null (sending
		/// its Id), each string only when non-empty, and each date-time only when later than
		/// ApiDateTime.Minimum. A date-time left at the minimum is therefore treated as unset.
		/// Strings and date-time text are percent-encoded; ids are written as they are.
		/// </summary>
		internal override string VariableString()
		{
			var result = new StringBuilder(base.VariableString());
			result.AppendFormat("&patient={0}", Patient.Id);
			if (ScheduledLocation != null)
			{
				result.AppendFormat("&scheduled-location={0}", ScheduledLocation.Id);
			}
			if (EndDateTime > ApiDateTime.Minimum)
			{
				result.AppendFormat("&end-date-time={0}", System.Uri.EscapeDataString(EndDateTime.ToString()));
			}
			if (!string.IsNullOrEmpty(EndTime))
			{
				result.AppendFormat("&end-time={0}", System.Uri.EscapeDataString(EndTime));
			}
			if (!string.IsNullOrEmpty(ExpectedDuration))
			{
				result.AppendFormat("&expected-duration={0}", System.Uri.EscapeDataString(ExpectedDuration));
			}
			if (Procedure != null)
			{
				result.AppendFormat("&procedure={0}", Procedure.Id);
			}
			if (!string.IsNullOrEmpty(ProcedureName))
			{
				result.AppendFormat("&procedure-name={0}", System.Uri.EscapeDataString(ProcedureName));
			}
			if (ScheduleStartDate > ApiDateTime.Minimum)
			{
				result.AppendFormat("&schedule-start-date={0}", System.Uri.EscapeDataString(ScheduleStartDate.ToString()));
			}
			if (ScheduleStartTime > ApiDateTime.Minimum)
			{
				result.AppendFormat("&schedule-start-time={0}", System.Uri.EscapeDataString(ScheduleStartTime.ToString()));
			}
			if (!string.IsNullOrEmpty(ScheduledDate))
			{
				result.AppendFormat("&scheduled-date={0}", System.Uri.EscapeDataString(ScheduledDate));
			}
			if (SecondaryStaffAssignment != null)
			{
				result.AppendFormat("&secondary-staff-assignment={0}", SecondaryStaffAssignment.Id);
			}
			if (PrimaryMD != null)
			{
				result.AppendFormat("&primary-md={0}", PrimaryMD.Id);
			}
			if (PrimaryRN != null)
			{
				result.AppendFormat("&primary-rn={0}", PrimaryRN.Id);
			}
			if (StaffAssignment != null)
			{
				result.AppendFormat("&staff-assignment={0}", StaffAssignment.Id);
			}
			// StartDateTime is required, yet it is still guarded here: at or below the minimum it
			// is left out.
			if (StartDateTime > ApiDateTime.Minimum)
			{
				result.AppendFormat("&start-date-time={0}", System.Uri.EscapeDataString(StartDateTime.ToString()));
			}
			if (!string.IsNullOrEmpty(StartTime))
			{
				result.AppendFormat("&start-time={0}", System.Uri.EscapeDataString(StartTime));
			}
			if (WorkFlowApplication != null)
			{
				result.AppendFormat("&work-flow-application={0}", WorkFlowApplication.Id);
			}
			if (WorkFlowType != null)
			{
				result.AppendFormat("&work-flow-type={0}", WorkFlowType.Id);
			}

			return result.ToString();
		}

		/// <summary>
		/// Appends each named field in the order given, with no null or minimum checks, so every
		/// named reference must be set. Names not in the switch add nothing, and a name listed
		/// twice is emitted twice. For example, {"StartDateTime", "Patient"} gives the base output,
		/// then "&amp;start-date-time=…", then "&amp;patient=…".
		/// </summary>
		internal override string VariableString(params string[] fields)
		{
			var result = new StringBuilder(base.VariableString(fields));

			foreach (var field in fields)
			{
				switch (field)
				{
					case "Patient":
						result.AppendFormat("&patient={0}", Patient.Id);
						break;
					case "ScheduledLocation":
						result.AppendFormat("&scheduled-location={0}", ScheduledLocation.Id);
						break;
					case "EndDateTime":
						result.AppendFormat("&end-date-time={0}", System.Uri.EscapeDataString(EndDateTime.ToString()));
						break;
					case "EndTime":
						result.AppendFormat("&end-time={0}", System.Uri.EscapeDataString(EndTime));
						break;
					case "ExpectedDuration":
						result.AppendFormat("&expected-duration={0}", System.Uri.EscapeDataString(ExpectedDuration));
						break;
					case "Procedure":
						result.AppendFormat("&procedure={0}", Procedure.Id);
						break;
					case "ProcedureName":
						result.AppendFormat("&procedure-name={0}", System.Uri.EscapeDataString(ProcedureName));
						break;
					case "ScheduleStartDate":
						result.AppendFormat("&schedule-start-date={0}", System.Uri.EscapeDataString(ScheduleStartDate.ToString()));
						break;
					case "ScheduleStartTime":
						result.AppendFormat("&schedule-start-time={0}", System.Uri.EscapeDataString(ScheduleStartTime.ToString()));
						break;
					case "ScheduledDate":
						result.AppendFormat("&scheduled-date={0}", System.Uri.EscapeDataString(ScheduledDate));
						break;
					case "SecondaryStaffAssignment":
						result.AppendFormat("&secondary-staff-assignment={0}", SecondaryStaffAssignment.Id);
						break;
					case "PrimaryMD":
						result.AppendFormat("&primary-md={0}", PrimaryMD.Id);
						break;
					case "PrimaryRN":
						result.AppendFormat("&primary-rn={0}", PrimaryRN.Id);
						break;
					case "StaffAssignment":
						result.AppendFormat("&staff-assignment={0}", StaffAssignment.Id);
						break;
					case "StartDateTime":
						result.AppendFormat("&start-date-time={0}", System.Uri.EscapeDataString(StartDateTime.ToString()));
						break;
					case "StartTime":
						result.AppendFormat("&start-time={0}", System.Uri.EscapeDataString(StartTime));
						break;
					case "WorkFlowApplication":
						result.AppendFormat("&work-flow-application={0}", WorkFlowApplication.Id);
						break;
					case "WorkFlowType":
						result.AppendFormat("&work-flow-type={0}", WorkFlowType.Id);
						break;
				}
			}

			return result.ToString();
		}
	}
}
