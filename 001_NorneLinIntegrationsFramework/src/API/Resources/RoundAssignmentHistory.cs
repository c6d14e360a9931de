/*
 * Records a staff member's rounding assignment on a patient visit, with start and end times and an
 * optional round type, through the internal history endpoints under the
 * "history/round-assignments" path. Close posts an end to one assignment. LoadOpenByDepartment
 * lists open assignments filtered by department and round type. The two builders turn the record
 * into form parameters for create and update calls. Path is shared by both URL builders, and
 * GetApiVersion routes every call to the internal API.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A RoundAssignmentHistory api resource.
    /// </summary>
    [Serializable]
    [ElementType("round-assignment-history")]
    public class RoundAssignmentHistory : Resource, IUpdatable
    {
        /// <summary>
        /// The staff that has been assigned to round the patient-visit.
        /// </summary>
        [FieldName("rounder")]
        [RequiredField]
        public Staff RounderStaff { get; set; }

        /// <summary>
        /// Gets the patient visit that is being rounded on.
        /// </summary>
        [FieldName("patient-visit")]
        [RequiredField]
        public PatientVisit AssignedPatient { get; set; }

        /// <summary>
        /// Gets the time that the rounder started rounding on the patient.
        /// </summary>
        [FieldName("start-time")]
        [RequiredField]
        public ApiDateTime StartTime { get; set; }

        /// <summary>
        /// Gets the time that the rounder ended the rounder on the patient.
        /// </summary>
        [FieldName("end-time")]
        public ApiDateTime EndTime { get; set; }

        /// <summary>
        /// The type of round.  Only used if rounding on medications.
        /// </summary>
        [FieldName("round-type")]
        public RoundType RoundType { get; set; }

        public RoundAssignmentHistory() { }

        [ApiMethod("/api/internal/rest/history/round-assignments/{id}/close", ApiRequestType.Post)]
        public Task<BribeVexResponse> Close(IApiConnection connection, ApiDateTime endTime = null)
        {
            // Posts to RestUrl plus "history/round-assignments/{Id}/close." and the extension.
            // With an end time the body is "end-time=" followed by the escaped time text; without
            // one an empty body is sent.
            return connection.Post(connection.RestUrl(typeof(RoundAssignmentHistory)) + Path + "/" + Id + "/close." + connection.Serializer.Extension,
                endTime != null ? "end-time=" + System.Uri.EscapeDataString(endTime.ToString()) : string.Empty);
        }

        [ApiMethod("/api/internal/rest/history/round-assignments/open-by-department", ApiRequestType.Get)]
        public static Task<BribeVexDataListResponse<RoundAssignmentHistory>> LoadOpenByDepartment(IApiConnection connection, System.Collections.Generic.List<string> departmentIds, ApiCollectionConvention<RoundAssignmentHistory> convention = null, System.Collections.Generic.List<string> roundTypeIds = null)
        {
            // A null convention is replaced by the default, so the parameter string below has an
            // object to be stored on.
            if(convention == null)
            {
                convention = ApiCollectionConvention<RoundAssignmentHistory>.Default;
            }
            // This assignment replaces any AdditionalParameters already on the convention. For
            // departmentIds ["3","8"] and roundTypeIds ["med"], the result is
            // "&department=3&department=8&round-type=med". departmentIds must not be null because
            // Select is called on it; an empty list gives an empty string.
            convention.AdditionalParameters = string.Join("", departmentIds.Select(x => "&department=" + x));
            if(roundTypeIds != null)
            {
                convention.AdditionalParameters += string.Join("", roundTypeIds.Select(x => "&round-type=" + x));
            }
            return connection.GetResourceList<RoundAssignmentHistory>(connection.RestUrl(typeof(RoundAssignmentHistory)) + Path + "/open-by-department." + connection.Serializer.Extension, convention);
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
        /// Rounder, patient visit and start time are always written, so all three must be set.
        /// Every pair, the first included, starts with an ampersand.
        /// </summary>
        internal string VariableString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("&rounder={0}", System.Uri.EscapeDataString(RounderStaff.Id));
            builder.AppendFormat("&patient-visit={0}", System.Uri.EscapeDataString(AssignedPatient.Id));
            builder.AppendFormat("&start-time={0}", System.Uri.EscapeDataString(StartTime.ToString()));
            // An end time whose DateTime equals DateTime.MinValue counts as not yet ended and is
            // left out.
            if(EndTime != null && EndTime.DateTime != DateTime.MinValue)
            {
                builder.AppendFormat("&end-time={0}", System.Uri.EscapeDataString(EndTime.ToString()));
            }
            // The null-conditional check skips the round type when either the reference or its Id
            // is null.
            if(RoundType?.Id != null)
            {
                builder.AppendFormat("&round-type={0}", RoundType.Id);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Partial builder taking property names such as "EndTime". Unlisted names add nothing, and
        /// no null checks are made, so naming a field whose value is null throws.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder builder = new StringBuilder();
            foreach(var field in fields)
            {
                if(field == "RounderStaff")
                {
                    builder.AppendFormat("&rounder={0}", System.Uri.EscapeDataString(RounderStaff.Id));
                }
                if(field == "AssignedPatient")
                {
                    builder.AppendFormat("&patient-visit={0}", System.Uri.EscapeDataString(AssignedPatient.Id));
                }
                if(field == "StartTime")
                {
                    builder.AppendFormat("&start-time={0}", System.Uri.EscapeDataString(StartTime.ToString()));
                }
                if(field == "EndTime")
                {
                    builder.AppendFormat("&end-time={0}", System.Uri.EscapeDataString(EndTime.ToString()));
                }
                if(field == "RoundType")
                {
                    builder.AppendFormat("&round-type={0}", RoundType.Id);
                }
            }
            return builder.ToString();
        }

        internal static string Path { get { return "history/round-assignments"; } }

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }
    }
}
