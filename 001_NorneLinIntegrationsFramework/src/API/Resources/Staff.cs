using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents a staff resource.
    /// </summary>
    [System.Serializable]
    [ElementType("staff")]
    public class Staff
        : Entity, IUpdatable, IActivatable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Staff"/> class.
        /// </summary>
        public Staff()
        {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Staff"/> class.
        /// </summary>
        /// <param name="name">The name of the staff member.</param>
        /// <param name="primaryLocation">The primary work location of the staff member.</param>
        /// <param name="status">The current active status of the staff member.</param>
        /// <param name="type">The type of staff member the staff member is.</param>
        /// <param name="shortName">The short name of the staff member.</param>
        public Staff(string name, Location primaryLocation, StaffStatus status, StaffType type, string shortName) : base(name, shortName)
        {
            Init();
            Name = name;
            PrimaryLocation = primaryLocation;
            Status = status;
            Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Staff"/> class (Web API 1.6+).
        /// </summary>
        /// <param name="name">The name of the staff member.</param>
        /// <param name="primaryLocations">The primary work locations of the staff member.</param>
        /// <param name="selectedPrimaryLocation">The optional primary work location to be selected from among the work locations of the staff member.</param>
        /// <param name="status">The current active status of the staff member.</param>
        /// <param name="type">The type of staff member.</param>
        /// <param name="shortName">The short name of the staff member.</param>
        public Staff(string name, System.Collections.Generic.List<Location> primaryLocations, Location selectedPrimaryLocation, StaffStatus status, StaffType type, string shortName) : base(name, shortName)
        {
            Init();
            Name = name;
            PrimaryLocations.AddRange(primaryLocations);
            SelectedPrimaryLocation = selectedPrimaryLocation;
            Status = status;
            Type = type;
        }

        #endregion

        /// <summary>
        /// Runs before any constructor body assigns, so the lists already exist when AddRange runs
        /// and VariableString can read Count without a null check.
        /// </summary>
        private void Init()
        {
            FunctionalRoles = new BribeVexList<FunctionalRole>();
            SecurityRoles = new BribeVexList<SecurityRole>();
            PrimaryLocations = new BribeVexList<Location>();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the list of functional roles of the staff member.
        /// </summary>
        /// <remarks>
        /// This property is to be set by the <see cref="IBribeVexLoader"/>.
        /// Clients of this library should instead set <see cref="BribeVexContainer{TContainer, TResource}.FunctionalRoleIds"/>
        /// in the container for the staff member to allow proper persisting.
        /// </remarks>
        [FieldName("assigned-functional-roles")]
        public BribeVexList<FunctionalRole> FunctionalRoles { get; protected set; }

        /// <summary>
        /// Gets or sets the cell phone email of the staff member.
        /// </summary>
        [FieldName("cellphone-email")]
        public string CellphoneEmail { get; set; }

        /// <summary>
        /// Gets or sets the email of the staff member.
        /// </summary>
        [FieldName("email")]
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the pager number of the staff member.
        /// </summary>
        [FieldName("pager-number")]
        [System.Obsolete("Removed in LBI 5.5. Use external references instead.")]
        public string PagerNumber { get; set; }

        /// <summary>
        /// Gets or sets the phone email of the staff member.
        /// </summary>
        [FieldName("phone-email")]
        [System.Obsolete("Removed in LBI 5.5. Use CellphoneEmail instead.")]
        public string PhoneEmail { get; set; }

        /// <summary>
        /// Gets or sets the subzone of the staff member.
        /// </summary>
        [FieldName("selected-subzone")]
        public Location SelectedSubZone { get; set; }

        /// <summary>
        /// Gets or sets the main work location of the staff member.
        /// </summary>
        [FieldName("primary-location")]
        public Location PrimaryLocation { get; set; }

        /// <summary>
        /// Gets or sets the work locations of the staff member (Web API 1.6+).
        /// </summary>
        /// <remarks>
        /// Equivalent to doing <c>&amp;primary-locations=locationId:1,locationId:2,[...]</c>.
        /// </remarks>
        [FieldName("primary-locations")]
        public BribeVexList<Location> PrimaryLocations { get; set; }

        /// <summary>
        /// Gets or sets the optional primary work location to be selected from
        /// among the work locations of the staff member (Web API 1.6+).
        /// </summary>
        [FieldName("selected-primary-location")]
        public Location SelectedPrimaryLocation { get; set; }

        /// <summary>
        /// Gets or sets whether alerting is suspended for the staff member.
        /// </summary>
        [FieldName("is-alerting-suspended")]
        public bool? IsAlertingSuspended { get; set; }

        /// <summary>
        /// Gets or sets the status of the staff member.
        /// </summary>
        [RequiredField]
        [FieldName("status")]
        public new StaffStatus Status
        {
            // Hides the base property with the staff-specific type; the setter stores into the
            // base, so both views share one value.
            get => ((StaffStatus) base.Status);
            set => base.Status = value;
        }

        /// <summary>
        /// Gets or sets the type of the staff member.
        /// </summary>
        [RequiredField]
        [FieldName("type")]
        public new StaffType Type
        {
            get => ((StaffType) base.Type);
            set => base.Type = value;
        }

        /// <summary>
        /// Gets or sets the login information of the staff member.
        /// </summary>
        /// <remarks>
        /// This property is to be set by the <see cref="IBribeVexLoader"/>.
        /// Clients of this library should instead set <see cref="BribeVexContainer{TContainer, TResource}.LoginId"/>
        /// in the container for the staff member to allow proper persisting.
        /// </remarks>
        [FieldName("login")]
        public Login Login { get; protected set; }

        /// <summary>
        /// Gets or sets the primary method of communication for the staff member.
        /// </summary>
        [FieldName("primary-communication-method")]
        public CommunicationMethod PrimaryCommunicationMethod { get; set; }

        /// <summary>
        /// Gets or sets the primary sensor for the staff member.
        /// </summary>
        [FieldName("primary-communication-sensor")]
        [System.Obsolete("Removed in LBI 5.5. Use the 'ekahau-pager-id' external reference instead.")]
        public Sensor PrimaryCommunicationSensor { get; set; }

        /// <summary>
        /// Gets or sets the Vocera user id of the staff member.
        /// </summary>
        [FieldName("vocera-user-id")]
        [System.Obsolete("Removed in LBI 5.5. Use the 'vocera-user-id' external reference instead.")]
        public string VoceraUserID { get; set; }

        /// <summary>
        /// Gets or sets the list of security roles of the staff member.
        /// </summary>
        /// <remarks>
        /// This property is to be set by the <see cref="IBribeVexLoader"/>.
        /// Clients of this library should instead set <see cref="BribeVexContainer{TContainer, TResource}.SecurityRoleIds"/>
        /// in the container for the staff member to allow proper persisting.
        /// </remarks>
        [FieldName("security-roles")]
        public BribeVexList<SecurityRole> SecurityRoles { get; set; }

        #endregion

        #region IUpdatable Members

        /// <summary>
        /// Explicit interface members forward to the internal overrides, so callers reach them only
        /// through IUpdatable.
        /// </summary>
        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        #endregion

        internal override string VariableString()
        {
            var sb = new StringBuilder(base.VariableString());

            // Web API 1.5 vs 1.6
            if (PrimaryLocations.Count > 0)
            {
                sb.Append(PrimaryLocations.ToApiAddString("primary-locations"));

                // SelectedPrimaryLocation goes out only together with the list; with an empty list
                // it is dropped even when set.
                if (SelectedPrimaryLocation != null)
                    sb.AppendFormat("&selected-primary-location={0}", SelectedPrimaryLocation.Id);
            }
            else
            {
                // In the 1.5 form PrimaryLocation must be set, because its Id is read without a
                // null check; the 1.6 constructor leaves it unset, so that constructor needs a
                // non-empty list.
                sb.AppendFormat("&primary-location={0}", PrimaryLocation.Id);
            }

            // Status and Type are required fields and are always sent, so both must be set before
            // the form is built.
            sb.AppendFormat("&status={0}", Status.Id);
            sb.AppendFormat("&type={0}", Type.Id);
            if (!string.IsNullOrEmpty(CellphoneEmail)) sb.AppendFormat("&cellphone-email={0}", System.Uri.EscapeDataString(CellphoneEmail));
            if (!string.IsNullOrEmpty(Email)) sb.AppendFormat("&email={0}", System.Uri.EscapeDataString(Email));
            if (!string.IsNullOrEmpty(PagerNumber)) sb.AppendFormat("&pager-number={0}", System.Uri.EscapeDataString(PagerNumber));
            if (!string.IsNullOrEmpty(PhoneEmail)) sb.AppendFormat("&phone-email={0}", System.Uri.EscapeDataString(PhoneEmail));
            // Reference fields are sent only when both the object and its Id are present; an empty
            // Id is treated like an unset field.
            if (PrimaryCommunicationMethod != null && !string.IsNullOrEmpty(PrimaryCommunicationMethod.Id)) sb.AppendFormat("&primary-communication-method={0}", PrimaryCommunicationMethod.Id);
            if (PrimaryCommunicationSensor != null && !string.IsNullOrEmpty(PrimaryCommunicationSensor.Id)) sb.AppendFormat("&primary-communication-sensor={0}", PrimaryCommunicationSensor.Id);
            if (!string.IsNullOrEmpty(VoceraUserID)) sb.AppendFormat("&vocera-user-id={0}", System.Uri.EscapeDataString(VoceraUserID));
            if (SelectedSubZone != null && !string.IsNullOrEmpty(SelectedSubZone.Id)) sb.AppendFormat("&selected-subzone={0}", SelectedSubZone.Id);
            // bool.ToString() yields "True" or "False", so the value goes out capitalised.
            if (IsAlertingSuspended != null) sb.AppendFormat("&is-alerting-suspended={0}", IsAlertingSuspended.Value.ToString());
            // Security roles are appended on every full build, with no emptiness check here.
            sb.Append(SecurityRoles.ToApiAddString("security-roles"));

            return sb.ToString();
        }

        /// <summary>
        /// Partial update: only the named fields are appended, in the order given, and a name
        /// listed twice is appended twice. Names are C# property names such as "Email", not wire
        /// names such as "email"; names this switch does not know add nothing here.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            var sb = new StringBuilder(base.VariableString(fields));

            foreach (var field in fields)
            {
                // Unlike the full form, no case checks for null or empty, so every named field
                // must hold a value. Null strings make EscapeDataString throw, and a null
                // IsAlertingSuspended makes Value throw.
                switch (field)
                {
                    case nameof(CellphoneEmail): sb.AppendFormat("&cellphone-email={0}", System.Uri.EscapeDataString(CellphoneEmail)); break;
                    case nameof(PrimaryLocation): sb.AppendFormat("&primary-location={0}", PrimaryLocation.Id); break;
                    case nameof(PrimaryLocations): sb.Append(PrimaryLocations.ToApiAddString("primary-locations")); break;
                    case nameof(SelectedPrimaryLocation): sb.AppendFormat("&selected-primary-location={0}", SelectedPrimaryLocation.Id); break;
                    case nameof(Status): sb.AppendFormat("&status={0}", Status.Id); break;
                    case nameof(Type): sb.AppendFormat("&type={0}", Type.Id); break;
                    case nameof(Email): sb.AppendFormat("&email={0}", System.Uri.EscapeDataString(Email)); break;
                    case nameof(PagerNumber): sb.AppendFormat("&pager-number={0}", System.Uri.EscapeDataString(PagerNumber)); break;
                    case nameof(PhoneEmail): sb.AppendFormat("&phone-email={0}", System.Uri.EscapeDataString(PhoneEmail)); break;
                    case nameof(PrimaryCommunicationMethod): sb.AppendFormat("&primary-communication-method={0}", PrimaryCommunicationMethod.Id); break;
                    case nameof(PrimaryCommunicationSensor): sb.AppendFormat("&primary-communication-sensor={0}", PrimaryCommunicationSensor.Id); break;
                    case nameof(VoceraUserID): sb.AppendFormat("&vocera-user-id={0}", System.Uri.EscapeDataString(VoceraUserID)); break;
                    case nameof(SelectedSubZone): sb.AppendFormat("&selected-subzone={0}", SelectedSubZone.Id); break;
                    case nameof(SecurityRoles): sb.Append(SecurityRoles.ToApiAddString("security-roles")); break;
                    case nameof(IsAlertingSuspended): sb.AppendFormat("&is-alerting-suspended={0}", IsAlertingSuspended.Value.ToString()); break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Hides the base Path so staff URLs are built under "staff".
        /// </summary>
        internal static new string Path => "staff";

        /// <summary>
        /// Causes the staff member to sign out. This stops charting, tracking, and attendance for the staff member.
        /// </summary>
        [ApiMethod("/api/2.0/rest/staff/{id:\\w+}/sign-out", ApiRequestType.Post)]
        public Task<BribeVexResponse> SignOut(IApiConnection connection)
        {
            // Posts an empty body. The URL is the by-id URL with "/sign-out." and the serializer
            // extension appended; with an extension of "json" it ends in "/sign-out.json".
            return connection.Post($"{connection.CreateByIdUrl<Staff>(Id)}/sign-out.{connection.Serializer.Extension}", string.Empty);
        }

        /// <summary>
        /// Gets the movement history for this staff member.
        /// </summary>
        public Task<BribeVexDataListResponse<StaffMovement>> GetMovementHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            // Filters by this staff member's Id and an inclusive time span: entries exactly at
            // startDateTime or endDateTime are included. The first filter carries no logical
            // operator; the bounds are joined to it with And.
            var convention = ApiCollectionConvention<StaffMovement>.Default;
            convention.AddFilter(new ApiFilter(nameof(StaffMovement.Staff), ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter(nameof(StaffMovement.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter(nameof(StaffMovement.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll(connection, convention);
        }

        /// <summary>
        /// Gets the telemetry history for this staff member.
        /// </summary>
        public Task<BribeVexDataListResponse<StaffTelemetry>> GetTelemetryHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            var convention = ApiCollectionConvention<StaffTelemetry>.Default;
            // Telemetry is matched on ResourceReporting and DateRead, not on Staff and
            // EnteredDateTime as the other histories are.
            convention.AddFilter(new ApiFilter(nameof(StaffTelemetry.ResourceReporting), ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter(nameof(StaffTelemetry.DateRead), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter(nameof(StaffTelemetry.DateRead), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll(connection, convention);
        }

        /// <summary>
        /// Gets the status change history for this staff member.
        /// </summary>
        public Task<BribeVexDataListResponse<StaffStatusChange>> GetStatusChangeHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            var convention = ApiCollectionConvention<StaffStatusChange>.Default;
            convention.AddFilter(new ApiFilter(nameof(StaffStatusChange.Staff), ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter(nameof(StaffStatusChange.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter(nameof(StaffStatusChange.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll(connection, convention);
        }

        /// <summary>
        /// Gets the containment history for this staff member.
        /// </summary>
        public Task<BribeVexDataListResponse<StaffContainerHistory>> GetContainerHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            var convention = ApiCollectionConvention<StaffContainerHistory>.Default;
            // Containment history is matched on Entity rather than Staff.
            convention.AddFilter(new ApiFilter(nameof(StaffContainerHistory.Entity), ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter(nameof(StaffContainerHistory.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter(nameof(StaffContainerHistory.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll(connection, convention);
        }

        /// <summary>
        /// Returns all staff members assigned to the request as specified by the convention.
        /// </summary>
        [ApiMethod("/api/2.0/rest/staff/by-request", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<Staff>> LoadByRequest(IApiConnection connection, ApiCollectionConvention<Staff> convention = null)
        {
            // Appends the "by-request" segment to the staff path; a null convention is passed
            // through as given.
            return Load<Staff>(connection, "by-request", convention);
        }

        /// <summary>
        /// Causes the staff member to sign out. This stops charting, tracking, and attendance for the staff member.
        /// </summary>
        [ApiMethod("/api/2.0/rest/staff/by-key/{key-name}/{key-value}/sign-out", ApiRequestType.Post)]
        public static Task<BribeVexResponse> SignOutByKey(IApiConnection connection, string keyName, string keyValue)
        {
            // Same sign-out call, addressed by an external key name and value instead of the
            // resource id.
            return connection.Post($"{connection.CreateByKeyUrl<Staff>(keyName, keyValue)}/sign-out.{connection.Serializer.Extension}", string.Empty);
        }

        /// <see cref="object.ToString()"/>
        public override string ToString()
        {
            // Returns Name as it is, so the result is null when no name was set.
            return Name;
        }
    }
}
