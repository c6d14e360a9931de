using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A workflow application.
    /// </summary>
    [ElementType("work-flow-application")]
    [System.Serializable]
    public class WorkFlowApplication : Resource, IUpdatable, IActivatable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkFlowApplication"/> class.
        /// </summary>
        public WorkFlowApplication()
        {
            // All collections are created up front because VariableString reads their Count
            // without a null check.
            AssignableLocationTypes = new BribeVexList<LocationType>();
            FamilyContactQuickPickMessages = new BribeVexList<FamilyContactMessageText>();
            Milestones = new BribeVexList<Milestone>();
            ScheduleViews = new BribeVexList<WorkFlowScheduleView>();
            WorkFlowApplicationFields = new BribeVexList<WorkFlowApplicationField>();
            WorkFlowTypes = new BribeVexList<WorkFlowType>();
            Rules = new BribeVexList<RuleDescription>();
            StartRules = new BribeVexList<RuleDescription>();
            EndRules = new BribeVexList<RuleDescription>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkFlowApplication"/> class.
        /// </summary>
        /// <param name="manuallyChangeable">If manually changeable, then set to <c>true</c>; otherwise <c>false</c></param>
        /// <param name="name">The application name.</param>
        /// <param name="shortName">The application short name.</param>
        public WorkFlowApplication(bool manuallyChangeable, string name, string shortName)
        {
            // Collections are created before the required fields are set, so VariableString can
            // run on any instance built by this constructor.
            AssignableLocationTypes = new BribeVexList<LocationType>();
            FamilyContactQuickPickMessages = new BribeVexList<FamilyContactMessageText>();
            Milestones = new BribeVexList<Milestone>();
            ScheduleViews = new BribeVexList<WorkFlowScheduleView>();
            WorkFlowApplicationFields = new BribeVexList<WorkFlowApplicationField>();
            WorkFlowTypes = new BribeVexList<WorkFlowType>();
            Rules = new BribeVexList<RuleDescription>();
            StartRules = new BribeVexList<RuleDescription>();
            EndRules = new BribeVexList<RuleDescription>();
            // The three values set here are the required fields that VariableString always writes.
            IsManuallyChangeable = manuallyChangeable;
            Name = name;
            ShortName = shortName;
        }

        /// <summary>
        /// Gets the location types for this workflow application.
        /// </summary>
        [FieldName("assignable-location-types")]
        public BribeVexList<LocationType> AssignableLocationTypes { get; protected set; }

        /// <summary>
        /// Gets or sets the associated department.
        /// </summary>
        [FieldName("department")]
        public Department Department { get; set; }

        /// <summary>
        /// Gets or sets a description of the application.
        /// </summary>
        [Multiline]
        [FieldName("description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a list of messages that can be displayed on the Family View.
        /// </summary>
        [FieldName("family-contact-quick-pick-messages")]
        public BribeVexList<FamilyContactMessageText> FamilyContactQuickPickMessages { get; set; }

        /// <summary>
        /// Gets or sets the location associated with this application.
        /// </summary>
        [FieldName("location")]
        public Location Location { get; set; }

        /// <summary>
        /// Determines if the application is manually changeable.
        /// </summary>
        [RequiredField]
        [FieldName("manually-changeable")]
        public bool? IsManuallyChangeable { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Milestone"/>s associated with this application.
        /// </summary>
        [FieldName("milestones")]
        public BribeVexList<Milestone> Milestones { get; set; }

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        [RequiredField]
        [FieldName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the nurse type.
        /// </summary>
        [FieldName("nurse-type")]
        public StaffType NurseType { get; set; }

        /// <summary>
        /// Gets or sets the provider type.
        /// </summary>
        [FieldName("provider-type")]
        public StaffType ProviderType { get; set; }

        /// <summary>
        /// Gets a collection of the <see cref="WorkFlowScheduleView"/>s for this application.
        /// </summary>
        [FieldName("schedule-views")]
        public BribeVexList<WorkFlowScheduleView> ScheduleViews { get; protected set; }

        /// <summary>
        /// Gets or sets the short name of this application.
        /// </summary>
        [RequiredField]
        [FieldName("short-name")]
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets whether or not the staff member's subzone should be updated on the next staff assignment update.
        /// </summary>
        [FieldName("reset-staff-subzone")]
        public bool? ResetStaffSubzone { get; set; }

        /// <summary>
        /// Gets or sets the time of day when the staff member's subzone should be reset.
        /// </summary>
        [FieldName("reset-staff-subzone-time")]
        public ApiDateTime ResetStaffSubzoneTime { get; set; }

        /// <summary>
        /// Gets the collection of <see cref="RuleDescription">rules</see> associated with this application.
        /// </summary>
        [FieldName("rules")]
        public BribeVexList<RuleDescription> Rules { get; protected set; }

        /// <summary>
        /// Gets the collection of <see cref="RuleDescription">rules</see> associated with the beginning of a workflow in this application.
        /// </summary>
        [FieldName("start-rules")]
        public BribeVexList<RuleDescription> StartRules { get; protected set; }

        /// <summary>
        /// Gets the collection of <see cref="RuleDescription">rules</see> associated with the end of a workflow in this application.
        /// </summary>
        [FieldName("end-rules")]
        public BribeVexList<RuleDescription> EndRules { get; protected set; }

        /// <summary>
        /// Gets a list of <see cref="WorkFlowApplicationField"/>s for this application.
        /// </summary>
        [FieldName("work-flow-application-fields")]
        public BribeVexList<WorkFlowApplicationField> WorkFlowApplicationFields { get; protected set; }

        /// <summary>
        /// Gets or sets the category for this application.
        /// </summary>
        [FieldName("work-flow-category")]
        public WorkFlowCategory WorkFlowCategory { get; set; }

        /// <summary>
        /// Gets or sets a collection of <see cref="WorkFlowType"/>s for this application.
        /// </summary>
        [FieldName("work-flow-types")]
        public BribeVexList<WorkFlowType> WorkFlowTypes { get; set; }        

        #region IUpdatable Implementation

        /// <summary>
        /// Explicit interface member; forwards to the internal overload.
        /// </summary>
        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Builds the full form-encoded update body. The required fields come first without a
        /// leading '&amp;'; optional fields are added only when they hold a value.
        /// </summary>
        internal string VariableString()
        {
            StringBuilder sb = new StringBuilder();
            
            // A nullable bool's ToString gives "True" or "False", or an empty string when the
            // value is null.
            sb.AppendFormat("manually-changeable={0}", IsManuallyChangeable.ToString());
            // Name and ShortName must not be null, because Uri.EscapeDataString throws on null.
            sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            sb.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));
            
            // Collections are added only when they are non-empty, so an empty list sends nothing
            // rather than clearing values on the server.
            if (AssignableLocationTypes.Count > 0)
                sb.Append(AssignableLocationTypes.ToApiAddString("assignable-location-types"));
            // References are sent only by Id. A null reference or an empty Id leaves the field
            // out.
            if (!string.IsNullOrEmpty(Department?.Id))
                sb.AppendFormat("&department={0}", Department.Id);
            if (!string.IsNullOrEmpty(Description))
                sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
            if (FamilyContactQuickPickMessages.Count > 0)
                sb.Append(FamilyContactQuickPickMessages.ToApiAddString("family-contact-quick-pick-messages"));
            if (this.Location != null && !string.IsNullOrEmpty(this.Location.Id))
                sb.AppendFormat("&location={0}", Location.Id);
            if (Milestones.Count > 0)
                sb.Append(Milestones.ToApiAddString("milestones"));
            if (!string.IsNullOrEmpty(NurseType?.Id))
                sb.AppendFormat("&nurse-type={0}", NurseType.Id);
            if (!string.IsNullOrEmpty(ProviderType?.Id))
                sb.AppendFormat("&provider-type={0}", ProviderType.Id);
            // Only a set value is sent; a null value leaves the field out.
            if (ResetStaffSubzone.HasValue)
                sb.AppendFormat("&reset-staff-subzone={0}", ResetStaffSubzone.ToString());
            // Values at or below ApiDateTime.Minimum are treated as unset and left out.
            if (ResetStaffSubzoneTime != null && ResetStaffSubzoneTime > ApiDateTime.Minimum)
                sb.AppendFormat("&reset-staff-subzone-time={0}", ResetStaffSubzoneTime.ToString());
            if (!string.IsNullOrEmpty(WorkFlowCategory?.Id))
                sb.AppendFormat("&work-flow-category={0}", WorkFlowCategory.Id);
            if (WorkFlowTypes.Count > 0)
                sb.Append(WorkFlowTypes.ToApiAddString("work-flow-types"));

            return sb.ToString();
        }

        /// <summary>
        /// Builds a partial update body from property names given with nameof. Each entry begins
        /// with '&amp;', and unknown names are skipped. Unlike the full overload, these cases do
        /// not check for null, so a requested reference or string must be set.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string field in fields)
            {
                switch (field)
                {
                    case nameof(IsManuallyChangeable):
                        sb.AppendFormat("&manually-changeable={0}", IsManuallyChangeable.ToString());
                        break;
                    case nameof(Name):
                        sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                        break;
                    case nameof(ShortName):
                        sb.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));
                        break;
                    case nameof(AssignableLocationTypes):
                        sb.Append(AssignableLocationTypes.ToApiAddString("assignable-location-types"));
                        break;
                    case nameof(Department):
                        sb.AppendFormat("&department={0}", Department.Id);
                        break;
                    case nameof(Description):
                        sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
                        break;
                    case nameof(FamilyContactQuickPickMessages):
                        sb.Append(FamilyContactQuickPickMessages.ToApiAddString("family-contact-quick-pick-messages"));
                        break;
                    case nameof(Location):
                        sb.AppendFormat("&location={0}", Location.Id);
                        break;
                    case nameof(Milestones):
                        sb.Append(Milestones.ToApiAddString("milestones"));
                        break;
                    case nameof(NurseType):
                        sb.AppendFormat("&nurse-type={0}", NurseType.Id);
                        break;
                    case nameof(ProviderType):
                        sb.AppendFormat("&provider-type={0}", ProviderType.Id);
                        break;
                    case nameof(ResetStaffSubzone):
                        sb.AppendFormat("&reset-staff-subzone={0}", ResetStaffSubzone.ToString());
                        break;
                    case nameof(ResetStaffSubzoneTime):
                        sb.AppendFormat("&reset-staff-subzone-time={0}", ResetStaffSubzoneTime.ToString());
                        break;
                    case nameof(WorkFlowCategory):
                        sb.AppendFormat("&work-flow-category={0}", WorkFlowCategory.Id);
                        break;
                    case nameof(WorkFlowTypes):
                        sb.Append(WorkFlowTypes.ToApiAddString("work-flow-types"));
                        break;
                }
            }

            return sb.ToString();
        } 
        #endregion

        /// <summary>
        /// Relative API path for workflow applications.
        /// </summary>
        internal static string Path
        {
            get { return "work-flow/applications"; }
        }

        /// <summary>
        /// Always selects the "internal" API, whatever BribeVex version is given.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            // 5.0 API has bugs/incompleteness that need to be worked out
            return "internal";
        }

        /// <summary>
        /// Returns the collection of <see cref="WorkFlowApplication"/>s to which the current user has access.<para></para>
        /// <para>Minimum supported version: BribeVex Version 5.1</para>
        /// </summary>
        /// <param name="connection">The connection used to make the API call.</param>
        /// <param name="convention">Optional url calling convention.</param>
        public static Task<BribeVexDataListResponse<WorkFlowApplication>> GetAuthorized(IApiConnection connection, ApiCollectionConvention<WorkFlowApplication> convention = null)
        {
            // Builds an endpoint such as ".../work-flow/applications/authorized.json", treating
            // "authorized" as an Id segment and adding the serializer's extension.
            var endpoint = $"{connection.CreateByIdUrl<WorkFlowApplication>("authorized" )}.{connection.Serializer.Extension}";
            return connection.GetResourceList<WorkFlowApplication>(endpoint, convention);
        }

        /// <summary>
        /// Returns the <see cref="WorkFlowApplication"/> just as a string.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the <see cref="WorkFlowApplication"/>.</returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
