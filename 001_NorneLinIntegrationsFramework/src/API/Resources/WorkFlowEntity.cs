using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents the BribeVex entity workflow.
    /// </summary>
    [ElementType("work-flow-entity")]
    [System.Serializable]
    public class WorkFlowEntity : Resource, IUpdatable
    {
        /// <summary>
        /// Gets or sets the workflow entity's assigned note.
        /// </summary>
        [FieldName("assigned-note")]
        public WorkFlowNote AssignedNote { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="WorkFlowEntity"/>s's current milestone.
        /// </summary>
        [FieldName("current-milestone")]
        public Milestone CurrentMilestone { get; set; }

        /// <summary>
        /// The date- time the entity entered the current milestone.
        /// According to the BribeVex documentation, this was removed in BribeVex version 5.0.
        /// </summary>
        [System.Obsolete("Removed in BribeVex version 5.0.")]
        [FieldName("date-entered-current-milestone")]
        public ApiDateTime DateEnteredCurrentMilestone { get; protected set; }

        /// <summary>
        /// Gets or sets the date-time that the entity entered the workflow.
        /// </summary>
        [FieldName("entered")]
        public ApiDateTime EnteredDateTime { get; set; }

        /// <summary>
        /// Gets or sets the entity.
        /// </summary>
        [RequiredField]
        [FieldName("entity")]
        public Entity Entity { get; set; }

        /// <summary>
        /// Gets or sets the date time that the entity exited the workflow.
        /// </summary>
        [FieldName("exited")]
        public ApiDateTime ExitedDateTime { get; set; }

        /// <summary>
        /// Gets the date and time of the last staff contact.
        /// </summary>
        [FieldName("last-staff-contact")]
        public ApiDateTime LastStaffContactDateTime { get; protected set; }

        /// <summary>
        /// Gets or sets the initial patient schedule.        
        /// </summary>
        [FieldName("patient-schedule")]
        public PatientSchedule PatientSchedule { get; set; }

        /// <summary>
        /// Gets or sets the primary physician.
        /// </summary>
        [FieldName("primary-md")]
        public Staff PrimaryMD { get; set; }

        /// <summary>
        /// The history list is created so that VariableString can read its Count safely.
        /// </summary>
        public WorkFlowEntity()
        {
            WorkFlowMilestoneHistories = new BribeVexList<WorkFlowMilestoneHistory>();
        }

        /// <summary>
        /// Gets or sets the primary nurse.        
        /// </summary>
        [FieldName("primary-rn")]
        public Staff PrimaryRN { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkFlowEntity"/> class.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="workFlowApplication">The workflow application.</param>
        public WorkFlowEntity(Entity entity, WorkFlowApplication workFlowApplication)
        {
            // Entity and WorkFlowApplication are written by VariableString without a null check,
            // so they must be set before an update.
            this.Entity = entity;
            this.WorkFlowApplication = workFlowApplication;
            WorkFlowMilestoneHistories = new BribeVexList<WorkFlowMilestoneHistory>();
        }

        /// <summary>
        /// Gets or sets the <see cref="WorkFlowApplication"/>.
        /// </summary>
        [FieldName("work-flow-application")]
        public WorkFlowApplication WorkFlowApplication { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="WorkFlowMilestoneHistory"/> for this <see cref="WorkFlowEntity"/>.
        /// </summary>
        [FieldName("work-flow-milestone-histories")]
        public BribeVexList<WorkFlowMilestoneHistory> WorkFlowMilestoneHistories { get; set; }

        /// <summary>
        /// Gets or sets the workflow type.
        /// </summary>
        [FieldName("work-flow-type")]
        public WorkFlowType WorkFlowType { get; set; }

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        internal string VariableString()
        {
            StringBuilder sb = new StringBuilder();

            // Both leading fields are required. A null Entity or WorkFlowApplication throws here.
            sb.AppendFormat("entity={0}", this.Entity.Id);
            sb.AppendFormat("&work-flow-application={0}", this.WorkFlowApplication.Id);

            if (!string.IsNullOrEmpty(AssignedNote?.Id))
                sb.AppendFormat("&assigned-note={0}", AssignedNote.Id);
            if (!string.IsNullOrEmpty(CurrentMilestone?.Id))
                sb.AppendFormat("&current-milestone={0}", CurrentMilestone.Id);
            // Date-times at or below ApiDateTime.Minimum count as unset and are left out.
            if (EnteredDateTime > ApiDateTime.Minimum)
                sb.AppendFormat("&entered={0}", EnteredDateTime.ToString());
            if (ExitedDateTime > ApiDateTime.Minimum)
                sb.AppendFormat("&exited={0}", ExitedDateTime.ToString());
            if (!string.IsNullOrEmpty(this.PatientSchedule?.Id))
                sb.AppendFormat("&patient-schedule={0}", this.PatientSchedule.Id);
            if (!string.IsNullOrEmpty(PrimaryMD?.Id))
                sb.AppendFormat("&primary-md={0}", PrimaryMD.Id);
            if (!string.IsNullOrEmpty(PrimaryRN?.Id))
                sb.AppendFormat("&primary-rn={0}", PrimaryRN.Id);
            if (!string.IsNullOrEmpty(this.WorkFlowType?.Id))
                sb.AppendFormat("&work-flow-type={0}", this.WorkFlowType.Id);
            // The history list is sent only when it is non-empty.
            if (WorkFlowMilestoneHistories.Count > 0)
                sb.Append(WorkFlowMilestoneHistories.ToApiAddString("work-flow-milestone-histories"));

            return sb.ToString();
        }

        /// <summary>
        /// Builds a partial update body from property names. Each entry begins with '&amp;', and
        /// unknown names are skipped. Requested references are read without null checks.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string field in fields)
            {
                if (field == "Entity")
                {
                    sb.AppendFormat("&entity={0}", this.Entity.Id);
                    continue;
                }

                if (field == "WorkFlowApplication")
                {
                    sb.AppendFormat("&work-flow-application={0}", this.WorkFlowApplication.Id);
                    continue;
                }

                if (field == "AssignedNote")
                {
                    sb.AppendFormat("&assigned-note={0}", AssignedNote.Id);
                    continue;
                }

                if (field == "CurrentMilestone")
                {
                    sb.AppendFormat("&current-milestone={0}", CurrentMilestone.Id);
                    continue;
                }

                if (field == "EnteredDateTime")
                {
                    sb.AppendFormat("&entered={0}", EnteredDateTime.ToString());
                    continue;
                }

                if (field == "ExitedDateTime")
                {
                    sb.AppendFormat("&exited={0}", ExitedDateTime.ToString());
                    continue;
                }

                if (field == "PatientSchedule")
                {
                    sb.AppendFormat("&patient-schedule={0}", this.PatientSchedule.Id);
                    continue;
                }

                if (field == "PrimaryMD")
                {
                    sb.AppendFormat("&primary-md={0}", PrimaryMD.Id);
                    continue;
                }

                if (field == "PrimaryRN")
                {
                    sb.AppendFormat("&primary-rn={0}", PrimaryRN.Id);
                    continue;
                }

                if (field == "WorkFlowType")
                {
                    sb.AppendFormat("&work-flow-type={0}", this.WorkFlowType.Id);
                    continue;
                }

                if (field == "WorkFlowMilestoneHistories")
                {
                    sb.Append(WorkFlowMilestoneHistories.ToApiAddString("work-flow-milestone-histories"));
                    continue;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the URL path used for the API calls of interest.
        /// </summary>
        /// <value>The path.</value>
        internal static string Path
        {
            get
            {
                // Relative API path for workflow entities.
                return "work-flow/entities";
            }
        }

        /// <summary>
        /// Versions before 5.0 use the "internal" API; 5.0 and later use the base class choice.
        /// </summary>
        public override string GetApiVersion(System.Version bribeVexVersion)
        {
            // 5.0 API has bugs/incompleteness that need to be worked out
            if (bribeVexVersion < BribeVexVersions.Version50)
                return "internal";

            return base.GetApiVersion(bribeVexVersion);     
        }

        /// <summary>
        /// Posts an empty body to "{id}/cancel". ValidateId runs first so that no request is sent
        /// without an Id.
        /// </summary>
        public Task<BribeVexResponse> Cancel(IApiConnection connection)
        {
            ValidateId();
            return connection.Post($"{connection.CreateByIdUrl<WorkFlowEntity>(Id)}/cancel.{connection.Serializer.Extension}", string.Empty);
        }

        /// <summary>
        /// Posts an empty body to "{id}/complete" once the Id has been validated.
        /// </summary>
        public Task<BribeVexResponse> Complete(IApiConnection connection)
        {
            ValidateId();
            return connection.Post($"{connection.CreateByIdUrl<WorkFlowEntity>(Id)}/complete.{connection.Serializer.Extension}", string.Empty);
        }

        /// <summary>
        /// Creates a family message with the provided text.
        /// </summary>
        /// <param name="connection">The API connection.</param>
        /// <param name="body">The message body.</param>
        /// <param name="displayOnFamilyView">When true, the message will be displayed on the family view dashboard widget when default filters are used; otherwise, false.</param>
        /// <param name="highPriority">When true, the message is flagged as high priority and will appear at the top of the family message list.</param>
        public Task<BribeVexResponse> CreateFamilyContactsMessage(IApiConnection connection, string body, bool displayOnFamilyView = false, bool highPriority = false)
        {
            // The Id is validated before the URL is built, because the URL includes it.
            ValidateId();

            // The body text is escaped, while the bools are written as "True" or "False", e.g.
            // "body=Hi&display-on-family-view=False&high-priority=True". A null body throws in
            // EscapeDataString.
            return connection.Post(
                $"{connection.CreateByIdUrl<WorkFlowEntity>(Id)}/create-family-contacts-message.{connection.Serializer.Extension}", 
                $"body={System.Uri.EscapeDataString(body)}&display-on-family-view={displayOnFamilyView}&high-priority={highPriority}");
        }
    }
}
