using System;
using System.Text;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents information about a patient visit, such as visibility, start and end date, 
    /// risk prediction, and health status. 
    /// </summary>
    [Serializable]
    [ElementType("patient-visit")]
    public class PatientVisit : Entity, IUpdatable
    {
        /// <summary>
        /// Constructor for Deserialization
        /// </summary>
        public PatientVisit()
        {
            // Both constructors create the two lists so that update strings and enumeration can
            // read Properties and Risks without a null check.
            Properties = new BribeVexList<PatientVisitProperty>();
            Risks = new BribeVexList<PatientRiskDefinition>();
        }

        /// <summary>
        /// Creates new returned with minimal requirements
        /// </summary>
        /// <param name="name">Display name of the patient visit</param>
        /// <param name="type">The estimated type of the patient visit</param>
        /// <param name="status">The status of the patient visit</param>
        /// <param name="shortName">The short name of the patient visit</param>
        public PatientVisit(string name, PatientVisitType type, PatientVisitStatus status, string shortName)
            : base(name, shortName)
        {
            // Type and Status assign through the hiding properties below, so the values are stored
            // in the base entity members.
            Type = type;
            Status = status;
            Properties = new BribeVexList<PatientVisitProperty>();
            Risks = new BribeVexList<PatientRiskDefinition>();
        }

        #region Properties
        /// <summary>
        /// The associated family view for this patient visit.
        /// </summary>
        [FieldName("family-view-id")]
        public int? FamilyViewId { get; set; } // Optional

        /// <summary>
        /// Whether or not the patient visit is confidential.
        /// </summary>
        [FieldName("confidential")]
        public bool? Confidential { get; set; } // Optional

        /// <summary>
        /// The estimated discharge date for this patient visit.
        /// </summary>
        [FieldName("end-date")]
        public ApiDateTime EndDate { get; protected set; } // Optional

        /// <summary>
        /// Whether or not alerting should be suspended for this patient visit.
        /// </summary>
        [FieldName("is-alerting-suspended")]
        public bool? IsAlertingSuspended { get; set; } // Optional

        /// <summary>
        /// The associated patient for this patient visit.
        /// </summary>
        [RequiredField]
        [FieldName("patient")]
        public Patient Patient { get; set; } // Required

        /// <summary>
        /// A collection of custom properties for this patient visit.
        /// </summary>
        [RequiredField]
        [FieldName("properties")]
        public BribeVexList<PatientVisitProperty> Properties { get; protected set; } // Required for updates

        /// <summary>
        /// The start date for this patient visit.
        /// </summary>
        [FieldName("start-date")]
        public ApiDateTime StartDate { get; set; } // Optional

        /// <summary>
        /// The current status of this patient visit.
        /// </summary>
        [RequiredField]
        [FieldName("status")]
        public new PatientVisitStatus Status
        {
            // The cast throws if the base holds a status of another type, for example one set
            // through a base-class reference.
            get { return (PatientVisitStatus) base.Status; }
            set { base.Status = value; }
        } // Required

        /// <summary>
        /// The current estimated type of this patient visit.
        /// </summary>
        [RequiredField]
        [FieldName("type")]
        public new PatientVisitType Type
        {
            // The cast throws if the base holds a type that is not a PatientVisitType.
            get { return (PatientVisitType) base.Type; }
            set { base.Type = value; }
        } // Required

        /// <summary>
        /// The account number associated with this patient visit.
        /// </summary>
        [FieldName("patient-account-number")]
        public string PatientAccountNumber { get; set; } // Optional

        /// <summary>
        /// The collection of patient risks associated with this patient visit.
        /// </summary>
        [FieldName("patient-visit-risks")]
        public BribeVexList<PatientRiskDefinition> Risks { get; set; } // Optional

        #endregion

        #region Implementation to support for resource update methods

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Builds the full update body. It always writes status, type and patient, so it throws a
        /// NullReferenceException if any of them is null.
        /// </summary>
        internal override string VariableString()
        {
            StringBuilder sb = new StringBuilder(base.VariableString());

            // The identifier is escaped so that reserved characters such as '&' or '=' cannot
            // split the body into extra fields.
            sb.AppendFormat("&status={0}", System.Uri.EscapeDataString(Status.Id));

            sb.AppendFormat("&type={0}", System.Uri.EscapeDataString(Type.Id));

            if (FamilyViewId.HasValue)
            {
                // The value is a plain integer, so it needs no escaping.
                sb.AppendFormat("&family-view-id={0}", FamilyViewId.ToString());
            }

            if (Confidential.HasValue)
            {
                // bool.ToString gives "True" or "False" with a capital letter, and the server
                // receives that form.
                sb.AppendFormat("&confidential={0}", Confidential.Value.ToString());
            }

            sb.AppendFormat("&patient={0}", System.Uri.EscapeDataString(Patient.Id));

            // A date that is null or not after ApiDateTime.Minimum counts as unset and is left
            // out, so such a value cannot clear the start date.
            if (StartDate != null && StartDate > ApiDateTime.Minimum)
            {
                sb.AppendFormat("&start-date={0}", StartDate.ToString());
            }

            if (IsAlertingSuspended.HasValue)
            {
                sb.AppendFormat("&is-alerting-suspended={0}", IsAlertingSuspended.Value.ToString());
            }

            // An empty account number is left out rather than sent as empty, so this method cannot
            // clear the field.
            if (!string.IsNullOrEmpty(PatientAccountNumber))
            {
                sb.AppendFormat("&patient-account-number={0}", System.Uri.EscapeDataString(PatientAccountNumber));
            }

            // Each risk is sent as its own repeated key, for example
            // "&patient-visit-risks=a&patient-visit-risks=b". An empty list sends nothing, so it
            // does not clear the risks here.
            if (Risks != null && Risks.Count > 0)
            {
                foreach (PatientRiskDefinition risk in Risks)
                {
                    sb.AppendFormat("&patient-visit-risks={0}", risk.Id);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds a partial update body holding only the named fields. The names are matched to C#
        /// property names, case-sensitively; unknown names are skipped and duplicates are written
        /// twice.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder(base.VariableString(fields));

            foreach (string field in fields)
            {
                if (field == "Status")
                {
                    sb.AppendFormat("&status={0}", System.Uri.EscapeDataString(Status.Id));
                }
                else if (field == "Type")
                {
                    sb.AppendFormat("&type={0}", System.Uri.EscapeDataString(Type.Id));
                }
                else if (field == "FamilyViewId")
                {
                    // Unlike the full string, this path reads .Value and throws
                    // InvalidOperationException when the field is named but unset.
                    sb.AppendFormat("&family-view-id={0}", FamilyViewId.Value.ToString());
                }
                else if (field == "Confidential")
                {
                    sb.AppendFormat("&confidential={0}", Confidential.Value.ToString());
                }
                else if (field == "Patient")
                {
                    // Unlike the full string, the patient id is not escaped on this path.
                    sb.AppendFormat("&patient={0}", Patient.Id);
                }
                else if (field == "StartDate")
                {
                    // Here the date is written even when it is ApiDateTime.Minimum, and a null
                    // StartDate throws.
                    sb.AppendFormat("&start-date={0}", StartDate.ToString());
                }
                else if (field == "IsAlertingSuspended")
                {
                    sb.AppendFormat("&is-alerting-suspended={0}", IsAlertingSuspended.Value.ToString());
                }
                else if (field == "PatientAccountNumber")
                {
                    // A null account number makes Uri.EscapeDataString throw
                    // ArgumentNullException.
                    sb.AppendFormat("&patient-account-number={0}", System.Uri.EscapeDataString(PatientAccountNumber));
                }
                else if (field == "Risks")
                {
                    ApplyRisksToVariableString(sb);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// An empty list sends one "&amp;patient-visit-risks=" with no value, so naming "Risks" in
        /// a partial update can clear the list. A null Risks list throws.
        /// </summary>
        private void ApplyRisksToVariableString(StringBuilder sb)
        {
            if (Risks.Count == 0)
            {
                sb.Append("&patient-visit-risks=");
            }

            foreach (PatientRiskDefinition risk in Risks)
            {
                sb.AppendFormat("&patient-visit-risks={0}", risk.Id);
            }
        }

        #endregion

        #region Implementation on the custom resource API

        /// <summary>
        /// Body for the check-in call. Name, ShortName and Patient.MasterPatientIndex must be
        /// non-null, because EscapeDataString throws on null.
        /// </summary>
        internal string CheckInString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("name={0}", System.Uri.EscapeDataString(Name));
                sb.AppendFormat("&masterPatientIndex={0}", System.Uri.EscapeDataString(Patient.MasterPatientIndex));
                sb.AppendFormat("&encounterStatusId={0}", System.Uri.EscapeDataString(Status.Id));
                sb.AppendFormat("&encounterTypeId={0}", System.Uri.EscapeDataString(Type.Id));
                sb.AppendFormat("&shortName={0}", System.Uri.EscapeDataString(ShortName));
                // Notes is dereferenced without a null check, so a null Notes throws here. Empty
                // notes are left out.
                if (Notes.Length > 0)
                {
                    sb.AppendFormat("&notes={0}", System.Uri.EscapeDataString(Notes));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Check-out identifies the visit only by the patient's master patient index.
        /// </summary>
        internal string CheckOutString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("masterPatientIndex={0}", System.Uri.EscapeDataString(Patient.MasterPatientIndex));

                return sb.ToString();
            }
        }

        internal static string Path
        {
            get { return "patient-visits"; }
        }

        /// <summary>
        /// Returns the location, probe, and signal strength history frames for a given time range.
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="startDateTime">The start time.</param>
        /// <param name="endDateTime">The end time.</param>
        /// <returns>A collection of patient visit movement frames</returns>
        public Task<BribeVexDataListResponse<PatientVisitMovement>> GetMovementHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            // Every history query below has the same shape: the owning-entity filter, then an
            // inclusive start and end bound on the time field, joined with And.
            ApiCollectionConvention<PatientVisitMovement> convention = ApiCollectionConvention<PatientVisitMovement>.Default;
            // The filter field name differs for each history type (PatientVisit,
            // ResourceReporting, Entity) and must match that resource's own field.
            convention.AddFilter(new ApiFilter("PatientVisit", ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter("EnteredDateTime", ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter("EnteredDateTime", ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll<PatientVisitMovement>(connection, convention);
        }

        /// <summary>
        /// Returns the telemetry history for a given time range.
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="startDateTime">The start time.</param>
        /// <param name="endDateTime">The end time.</param>
        /// <returns>A collection of patient visit telemetry frames</returns>
        public Task<BribeVexDataListResponse<PatientVisitTelemetry>> GetTelemetryHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            ApiCollectionConvention<PatientVisitTelemetry> convention = ApiCollectionConvention<PatientVisitTelemetry>.Default;
            convention.AddFilter(new ApiFilter("ResourceReporting", ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter("DateRead", ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter("DateRead", ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll<PatientVisitTelemetry>(connection, convention);
        }

        /// <summary>
        /// Returns the status change history for a given time range.
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="startDateTime">The start time.</param>
        /// <param name="endDateTime">The end time.</param>
        /// <returns>A collection of patient visit status change frames</returns>
        public Task<BribeVexDataListResponse<PatientVisitStatusChange>> GetStatusChangeHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            ApiCollectionConvention<PatientVisitStatusChange> convention = ApiCollectionConvention<PatientVisitStatusChange>.Default;
            convention.AddFilter(new ApiFilter("PatientVisit", ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter("EnteredDateTime", ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter("EnteredDateTime", ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll<PatientVisitStatusChange>(connection, convention);
        }

        /// <summary>
        /// Returns the sensor history for a given time range.
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="startDateTime">The start time.</param>
        /// <param name="endDateTime">The end time.</param>
        /// <returns>A collection of sensor container history frames</returns>
        public Task<BribeVexDataListResponse<PatientVisitContainerHistory>> GetContainerHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            ApiCollectionConvention<PatientVisitContainerHistory> convention = ApiCollectionConvention<PatientVisitContainerHistory>.Default;
            convention.AddFilter(new ApiFilter("Entity", ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter("EnteredDateTime", ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter("EnteredDateTime", ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll<PatientVisitContainerHistory>(connection, convention);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads a patient visit instance from BribeVex using the master patient index.
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <param name="convention">The API collection convention for loading.  This contains instructions regarding paging, sorting, and filtering.</param>
        /// <returns>An instance of BribeVexDataResponse, or null if the resource could not be found.</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<PatientVisit>> LoadByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, ApiCollectionConvention<PatientVisit> convention = null)
        {
            // The master patient index goes into the path without escaping, so a '/' or '?' in it
            // changes the URL. The by-MPI methods below share this.
            return ResourceBasic.Load<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex), convention);
        }

        /// <summary>
        /// Updates properties of a patient visit using the master patient index.
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <param name="fieldsToUpdate">A list of tuples where each item Item1 is a field name and Item2 is the new value.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}", ApiRequestType.Post)]
        public static Task<BribeVexResponse> UpdateByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, System.Collections.Generic.List<Tuple<string, object>> fieldsToUpdate)
        {
            // This null check comes before validation, so a missing list fails with a clear
            // argument name.
            if (fieldsToUpdate == null)
                throw new ArgumentNullException("fieldsToUpdate", "Field and value dictionary passed in is null.");

            // Field names and values are validated against PatientVisit's declared fields before
            // any request is sent.
            Resource.ValidateFields(connection, typeof(PatientVisit), fieldsToUpdate);
            return Resource.UpdateById<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex), fieldsToUpdate);
        }

        /// <summary>
        /// Activates patient visit (assign all previously deactivated associated sensors)
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}/activate", ApiRequestType.Post)]
        public static Task<BribeVexResponse> ActivateByMasterPatientIndex(IApiConnection connection, string masterPatientIndex)
        {
            return ActivateById<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex));
        }

        /// <summary>
        /// Inactivates patient visit (inactivate all associated sensors)
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}/inactivate", ApiRequestType.Post)]
        public static Task<BribeVexResponse> InactivateByMasterPatientIndex(IApiConnection connection, string masterPatientIndex)
        {
            return InactivateById<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex));
        }

        /// <summary>
        /// Deletes patient visit with given master patient index
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}/delete", ApiRequestType.Post)]
        public static Task<BribeVexResponse> DeleteByMasterPatientIndex(IApiConnection connection, string masterPatientIndex)
        {
            return DeleteById<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex));
        }

        /// <summary>
        /// Clears the patient visit's location.
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="pv">The PatientVisit being cleared.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        public static Task<BribeVexResponse> ClearAssignedLocation(IApiConnection connection, PatientVisit pv)
        {
            // A location with an empty Id is how "no location" is sent. This overwrites
            // pv.AssignedLocation on the caller's object even if the update fails.
            pv.AssignedLocation = new Location() { Id = "" };
            return pv.Update(connection, new string[] { "AssignedLocation" });
        }

        /// <summary>
        /// Moves a patient visit to another location.
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <param name="newLocationId">The identifier of the new location.</param>
        /// <param name="dateMoved">The date/time of the move occurrence</param>
        /// <param name="mapId">The identifier of the map where the move occurs.</param>
        /// <param name="x">The x-coordinate on the map</param>
        /// <param name="y">The y-coordinate on the map</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}/move", ApiRequestType.Post)]
        public static Task<BribeVexResponse> MoveByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, string newLocationId, ApiDateTime dateMoved = null, string mapId = null, float x = 0f, float? y = 0f)
        {
            // The x default is 0 and y is nullable with a default of 0, so omitting both sends the
            // point (0, 0) rather than no point.
            return MoveById<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex), newLocationId, dateMoved, mapId, x, y);
        }

        /// <summary>
        /// Takes a sensor on behalf of represented patient visit.
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <param name="sensor">The sensor to take.</param>
        /// <param name="allowNotLocatableSensor">Indicates whether to allow the transaction if the sensor is not locatable. Default is 'true'.</param>
        /// <param name="allowNotRespondingSensor">Indicates whether to allow the transaction if the sensor is not responding. Default is 'true'.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}/take-sensor", ApiRequestType.Post)]
        public static Task<BribeVexResponse> TakeSensorByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, Sensor sensor, bool? allowNotLocatableSensor = null, bool? allowNotRespondingSensor = null)
        {
            return TakeSensorById<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex), sensor, allowNotLocatableSensor, allowNotRespondingSensor);
        }

        /// <summary>
        /// Removes sensors on behalf of the represented patient visit.
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <param name="sensor">The sensor to remove, or leave empty to remove all sensors being disassociated within the same transaction.</param>
        /// <param name="provider">The provider of the sensors to remove, or leave empty to remove all sensors being disassociated within the same transaction.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}/remove-sensors", ApiRequestType.Post)]
        public static Task<BribeVexResponse> RemoveSensorsByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, Sensor sensor = null, string provider = null)
        {
            return RemoveSensorsById<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex), sensor, provider);
        }

        /// <summary>
        /// Updates telemetry data reading for this masterPatientIndex.
        /// NOTE: Only supports non-location, non-calculated telemetry
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <param name="telemetryTypeId">The identifier of the telemetry type this data reading is associated with.</param>
        /// <param name="value">The sensory data value.</param>
        /// <param name="telemetryUnitId">The identifier of the unit of measure of the given telemetry type.</param>
        /// <param name="dateTime">The date/time of when this data reading occurred. Leave null for current date/time.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        public static Task<BribeVexResponse> UpdateTelemetryDataByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, string telemetryTypeId, decimal value, string telemetryUnitId = null, ApiDateTime dateTime = null)
        {
            // The date is tagged with the server version, which presumably governs its format.
            // This mutates the caller's ApiDateTime instance.
            if (dateTime != null)
                dateTime.BribeVexVersion = connection.GetBribeVexVersion();

            return UpdateTelemetryById<PatientVisit>(connection, String.Format("current/by-master-patient-index/{0}", masterPatientIndex), telemetryTypeId, value, telemetryUnitId, dateTime);
        }

        /// <summary>
        /// Deletes a patient visit property by key
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="keyName">The name of the key where keyValue is a part.</param>
        /// <param name="keyValue">The value of the key which is associated with this patient visit property.</param>
        /// <param name="propertyName">The name of the patient visit property to be deleted.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        public static Task<BribeVexResponse> DeletePropertyByKey(IApiConnection connection, string keyName, string keyValue, string propertyName)
        {
            if (keyName == null)
                throw new ArgumentNullException("keyName");
            if (keyValue == null)
                throw new ArgumentNullException("keyValue");
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");

            // The key parts go into the path without escaping, so they must not contain '/', '?'
            // or '#'.
            return DeleteById<PatientVisit>(connection, "by-key/" + keyName + "/" + keyValue + "/properties/" + propertyName);
        }

        /// <summary>
        /// Updates a patient visit property by key
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="keyName">The name of the key where keyValue is a part.</param>
        /// <param name="keyValue">The value of the key which is associated with this patient visit property.</param>
        /// <param name="propertyName">The name of the patient visit property.</param>
        /// <param name="value">The new value of this patient visit property</param>
        /// <param name="isSecure">Whether or not the property value in BribeVex should be encrypted.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        public static Task<BribeVexResponse> UpdatePropertyByKey(IApiConnection connection, string keyName, string keyValue, string propertyName, string value, bool isSecure = false)
        {
            if (keyName == null)
                throw new ArgumentNullException("keyName");
            if (keyValue == null)
                throw new ArgumentNullException("keyValue");
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            if (value == null)
                throw new ArgumentNullException("value");

            string variableString = PatientVisitProperty.GenerateVariableString(value, isSecure);
            // The URL ends with "/update." plus the serializer extension, for example
            // "update.json". The by-MPI variant below builds its URL through CreateByIdFullUrl
            // instead.
            return connection.Post(connection.CreateByKeyUrl<PatientVisit>(keyName, keyValue) + "/properties/" + propertyName + "/update." + connection.Serializer.Extension, variableString);
        }

        /// <summary>
        /// Deletes a patient visit property by master patient index
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <param name="propertyName">The name of the patient visit property to be deleted.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}/update-property", ApiRequestType.Post)]
        public static Task<BribeVexResponse> DeletePropertyByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, string propertyName)
        {
            if (masterPatientIndex == null)
                throw new ArgumentNullException("masterPatientIndex");
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");

            // The master patient index and property name are not escaped.
            return DeleteById<PatientVisit>(connection, "current/by-master-patient-index/" + masterPatientIndex + "/properties/" + propertyName);
        }

        /// <summary>
        /// Updates a patient visit property by master patient index
        /// </summary>
        /// <param name="connection">The API connection instance</param>
        /// <param name="masterPatientIndex">The master patient index to search for.</param>
        /// <param name="propertyName">The name of the patient visit property.</param>
        /// <param name="value">The new value of this patient visit property</param>
        /// <param name="isSecure">Whether or not the property value in BribeVex should be encrypted.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure</returns>
        [ApiMethod("/api/2.0/rest/patient-visits/current/by-master-patient-index/{master-patient-index}/update-property", ApiRequestType.Post)]
        public static Task<BribeVexResponse> UpdatePropertyByMasterPatientIndex(IApiConnection connection, string masterPatientIndex, string propertyName, string value, bool isSecure = false)
        {
            if (masterPatientIndex == null)
                throw new ArgumentNullException("masterPatientIndex");
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            if (value == null)
                throw new ArgumentNullException("value");

            string variableString = PatientVisitProperty.GenerateVariableString(value, isSecure);
            string url = connection.CreateByIdFullUrl<PatientVisit>("current/by-master-patient-index/" + masterPatientIndex + "/properties/" + propertyName + "/update", null);
            return connection.Post(url, variableString);
        }

        /// <summary>
        /// Deletes a patient visit property by identifier.
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="id">The id of the patient visit that is associated with this patient visit property.</param>
        /// <param name="propertyName">The name of the patient visit property to be deleted.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        public static Task<BribeVexResponse> DeleteProperty(IApiConnection connection, string id, string propertyName)
        {
            if (id == null)
                throw new ArgumentNullException("id");
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");

            return DeleteById<PatientVisit>(connection, id + "/properties/" + propertyName);
        }

        /// <summary>
        /// Deletes a patient visit property by identifier.
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="propertyName">The name of the patient visit property to be deleted.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        public Task<BribeVexResponse> DeleteProperty(IApiConnection connection, string propertyName)
        {
            // Uses this instance's Id, so the visit must have been loaded or created first. A null
            // Id throws ArgumentNullException.
            return DeleteProperty(connection, Id, propertyName);
        }

        /// <summary>
        /// Updates a patient visit property by identifier.
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="id">The id of the patient visit that is associated with this patient visit property.</param>
        /// <param name="propertyName">The name of the patient visit property.</param>
        /// <param name="value">The new value of this patient visit property.</param>
        /// <param name="isSecure">Whether or not the property value in BribeVex should be encrypted.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        public static Task<BribeVexResponse> UpdateProperty(IApiConnection connection, string id, string propertyName, string value, bool isSecure = false)
        {
            if (id == null)
                throw new ArgumentNullException("id");
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            if (value == null)
                throw new ArgumentNullException("value");

            string variableString = PatientVisitProperty.GenerateVariableString(value, isSecure);
            return connection.Post(connection.CreateByIdUrl<PatientVisit>(id) + "/properties/" + propertyName + "/update." + connection.Serializer.Extension, variableString);
        }

        /// <summary>
        /// Updates a patient visit property by identifier.
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="propertyName">The name of the patient visit property.</param>
        /// <param name="value">The new value of this patient visit property.</param>
        /// <param name="isSecure">Whether or not the property value in BribeVex should be encrypted.</param>
        /// <returns>A task that returns an instance of BribeVexResponse to indicate success or failure.</returns>
        public Task<BribeVexResponse> UpdateProperty(IApiConnection connection, string propertyName, string value, bool isSecure = false)
        {
            // Uses this instance's Id, which must be non-null.
            return UpdateProperty(connection, Id, propertyName, value, isSecure);
        }
        #endregion

        #region Other Overrides

        /// <summary>
        /// Gets the name of the patient.
        /// </summary>
        /// <returns>Name of the patient.</returns>
        public override string ToString()
        {
            // Returns Name, which may be null for an object that was never populated.
            return Name;
        }

        #endregion

    }
}
