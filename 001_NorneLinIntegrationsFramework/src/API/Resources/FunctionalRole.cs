using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The functional role resource.
    /// </summary>
    [Serializable]
    [ElementType("functional-role")]
    public class FunctionalRole : ReferenceResource, IUpdatable, IActivatable
    {
        #region Contructor(s)

        /// <summary>
        /// The base constructor for <see cref="FunctionalRole"/>.
        /// </summary>
        public FunctionalRole()
        {
        }

        /// <summary>
        /// The string-defining constructor for <see cref="FunctionalRole"/>.
        /// </summary>
        public FunctionalRole(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The full constructor for <see cref="FunctionalRole"/>.
        /// </summary>
        [Obsolete("Removed in LBI 5.5.")]
        public FunctionalRole(string name, Location primaryLocation)
        {
            Name = name;
            PrimaryLocation = primaryLocation;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The staff person that the functional-role currently has assigned.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("assignee")]
        public Staff Assignee { get; protected set; }

        /// <summary>
        /// The name of the functional-role entity.
        ///
        /// Required!
        /// </summary>
        [RequiredField]
        [FieldName("name")]
        public string Name { get; set; }

        /// <summary>
        /// The default location that a functional-role is associated to.
        /// </summary>
        [FieldName("primary-location")]
        [Obsolete("Removed in LBI 5.5.")]
        public Location PrimaryLocation { get; set; }

        /// <summary>
        /// A sensor that the functional-role has been associated to. <para />
        /// <para /> NOTE: If this was previously associated to a user and is filled here, hospital must also always
        /// send the user-roles ensures that this is true. Otherwise, assignee takes precedence.
        /// </summary>
        [FieldName("assigned-sensor")]
        public Sensor AssignedSensor { get; set; }

        /// <summary>
        /// The email sent for a send text message notification transport.
        /// </summary>
        [FieldName("cellphone-email")]
        public string CellphoneEmail { get; set; }

        /// <summary>
        /// A description of the functional-role.
        /// </summary>
        [FieldName("description")]
        public string Description { get; set; }

        /// <summary>
        /// The email of the functional role, in the event that it is relevant.
        /// </summary>
        [FieldName("email")]
        public string Email { get; set; }

        /// <summary>
        /// The number of the functional-role's pager, if they are being alerted via pager for notifications.
        /// </summary>
        [FieldName("pager-number")]
        [Obsolete("Removed in LBI 5.5. Use external references instead.")]
        public string PagerNumber { get; set; }

        /// <summary>
        /// The email of the functional-role's cell phone for notifications.
        /// </summary>
        [FieldName("phone-email")]
        [Obsolete("Removed in LBI 5.5. Use CellphoneEmail instead.")]
        public string PhoneEmail { get; set; }

        /// <summary>
        /// A communication-method object that is the primary contact method for that functional-role entity.
        /// </summary>
        [FieldName("primary-communication-method")]
        public CommunicationMethod PrimaryCommunicationMethod { get; set; }

        /// <summary>
        /// Deprecated: if provided, is override the external reference for <see cref="PagerNumber"/>.
        /// </summary>
        [FieldName("primary-communication-sensor")]
        [Obsolete("Removed in LBI 5.5. Use the 'ekahau-pager-id' external reference instead.")]
        public Sensor PrimaryCommunicationSensor { get; set; }

        /// <summary>
        /// Deprecated: The paired user ID to be used by the Vocera API
        /// </summary>
        [FieldName("vocera-user-id")]
        [Obsolete("Removed in LBI 5.5. Use the 'vocera-user-id' external reference instead.")]
        public string VoceraUserID { get; set; }

        #endregion

        #region Protected/Internal Region

        /// <inheritdoc />
        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        /// <inheritdoc />
        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Builds the full form-encoded update body, starting from the base class's fields. Every
        /// pair after the base output starts with '&amp;', so the string is only a clean body once
        /// the base part leads or the leading '&amp;' is trimmed.
        /// </summary>
        internal override string VariableString()
        {
            var ret = new StringBuilder(base.VariableString());
            // Name is always written and escaped with no null check, so a null Name throws here
            // rather than being left out.
            ret.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));

            // Reference fields are sent by Id only, and only when the Id is non-empty, so an
            // unsaved referenced object is silently left out of the body.
            if (!string.IsNullOrEmpty(PrimaryLocation?.Id))
            {
                // Ids are appended unescaped, unlike the free-text fields below, so they are
                // assumed to hold only URL-safe characters.
                ret.AppendFormat("&primary-location={0}", PrimaryLocation.Id);
            }

            if (AssignedSensor != null && !string.IsNullOrEmpty(AssignedSensor.Id))
            {
                ret.AppendFormat("&assigned-sensor={0}", AssignedSensor.Id);
            }

            if (!string.IsNullOrEmpty(CellphoneEmail))
            {
                ret.AppendFormat("&cellphone-email={0}", System.Uri.EscapeDataString(CellphoneEmail));
            }

            if (!string.IsNullOrEmpty(Description))
            {
                ret.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
            }

            if (!string.IsNullOrEmpty(Email))
            {
                ret.AppendFormat("&email={0}", System.Uri.EscapeDataString(Email));
            }

            if (!string.IsNullOrEmpty(PagerNumber))
            {
                ret.AppendFormat("&pager-number={0}", System.Uri.EscapeDataString(PagerNumber));
            }

            if (!string.IsNullOrEmpty(PhoneEmail))
            {
                ret.AppendFormat("&phone-email={0}", System.Uri.EscapeDataString(PhoneEmail));
            }

            if (PrimaryCommunicationMethod != null && !string.IsNullOrEmpty(PrimaryCommunicationMethod.Id))
            {
                ret.AppendFormat("&primary-communication-method={0}", PrimaryCommunicationMethod.Id);
            }

            if (PrimaryCommunicationSensor != null && !string.IsNullOrEmpty(PrimaryCommunicationSensor.Id))
            {
                ret.AppendFormat("&primary-communication-sensor={0}", PrimaryCommunicationSensor.Id);
            }

            if (!string.IsNullOrEmpty(VoceraUserID))
            {
                ret.AppendFormat("&vocera-user-id={0}", System.Uri.EscapeDataString(VoceraUserID));
            }

            return ret.ToString();
        }

        /// <summary>
        /// Writes only the named fields, in the order given in fields. Names are matched against
        /// the C# property names, not the API field names, so "Name" works but "name" is ignored.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            var ret = new StringBuilder(base.VariableString(fields));
            // A field is emitted even when its value is null, so naming a null reference or string
            // here throws instead of being skipped as in the full body.
            foreach (var prop in fields)
            {
                if (prop == nameof(Name))
                {
                    ret.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }
                else if (prop == nameof(PrimaryLocation))
                {
                    ret.AppendFormat("&primary-location={0}", PrimaryLocation.Id);
                }
                else if (prop == nameof(AssignedSensor))
                {
                    // Unlike the full body, the sensor Id is escaped here.
                    ret.AppendFormat("&assigned-sensor={0}", System.Uri.EscapeDataString(AssignedSensor.Id));
                }
                else if (prop == nameof(CellphoneEmail))
                {
                    ret.AppendFormat("&cellphone-email={0}", System.Uri.EscapeDataString(CellphoneEmail));
                }
                else if (prop == nameof(Description))
                {
                    ret.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
                }
                else if (prop == nameof(Email))
                {
                    ret.AppendFormat("&email={0}", System.Uri.EscapeDataString(Email));
                }
                else if (prop == nameof(PagerNumber))
                {
                    ret.AppendFormat("&pager-number={0}", System.Uri.EscapeDataString(PagerNumber));
                }
                else if (prop == nameof(PhoneEmail))
                {
                    ret.AppendFormat("&phone-email={0}", System.Uri.EscapeDataString(PhoneEmail));
                }
                else if (prop == nameof(PrimaryCommunicationMethod))
                {
                    ret.AppendFormat("&primary-communication-method={0}", PrimaryCommunicationMethod.Id);
                }
                else if (prop == nameof(PrimaryCommunicationSensor))
                {
                    ret.AppendFormat("&primary-communication-sensor={0}", PrimaryCommunicationSensor.Id);
                }
                else if (prop == nameof(VoceraUserID))
                {
                    ret.AppendFormat("&vocera-user-id={0}", System.Uri.EscapeDataString(VoceraUserID));
                }
            }

            return ret.ToString();
        }

        internal new static string Path => "functional-roles";

        /// <summary>
        /// Takes the current user's roles: the body lists every given role under one property name.
        /// </summary>
        [ApiMethod("/api/2.0/rest/functional-roles/my/assign", ApiRequestType.Post)]
        public static Task<BribeVexResponse> AssignMyRoles(IApiConnection connection, params FunctionalRole[] functions)
        {
            // An empty or null role list is rejected before any request is made.
            if (functions == null
                || functions.Length == 0)
            {
                throw new ArgumentException("No roles specified.");
            }

            // Servers older than 5.5 expect the roles under "functions"; from 5.5 on they expect
            // "functional-roles".
            var functionPropertyName = connection.GetBribeVexVersion() < BribeVexVersions.Version55 ? "functions" : "functional-roles";

            // The leading '&' is trimmed because this list is the whole body, with no fields
            // before it.
            return connection.Post($"{connection.CreateByIdUrl<FunctionalRole>("my")}/assign.{connection.Serializer.Extension}", functions.ToList().ToApiAddString<FunctionalRole>(functionPropertyName).TrimStart('&'));
        }

        [ApiMethod("/api/2.0/rest/functional-roles/my/unassign-all", ApiRequestType.Post)]
        public static Task<BribeVexResponse> UnassignMyRoles(IApiConnection connection)
        {
            // Sends an empty body; the endpoint acts only on the calling user.
            return connection.Post($"{connection.CreateByIdUrl<FunctionalRole>("my")}/unassign-all.{connection.Serializer.Extension}", string.Empty);
        }

        [ApiMethod("/api/2.0/rest/functional-roles/my/authorized", ApiRequestType.Get)]
        public static Task<BribeVexDataListResponse<FunctionalRole>> LoadMyAuthorized(IApiConnection connection, ApiCollectionConvention<FunctionalRole> convention = null)
        {
            // A null convention is passed through unchanged to the list loader.
            return connection.GetResourceList<FunctionalRole>($"{connection.CreateByIdUrl<FunctionalRole>("my")}/authorized.{connection.Serializer.Extension}", convention);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Can return null when Name was never set.
            return Name;
        }

        #endregion
    }
}
