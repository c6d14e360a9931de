using NorneLin.Integrations.Framework.API;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to access and query the Supplies of BribeVex. These locate things in the world. May be parented hierarchically.
    /// </summary>
    [Serializable]
    [ElementType("supply")]
    public class Supply : Entity, IUpdatable
    {
        /// <summary>
        /// Returns the expiration date of the supply.
        /// </summary>
        [FieldName("expiration")]
        public ApiDateTime ExpirationDateTime
        {
            get;
            set;
        }

        /// <summary>
        /// Whether or not alerts can be fired by this Supply Resource.
        /// </summary>
        /// <remarks>If true, no alerts for this resource will be triggered.</remarks>
        [FieldName("is-alerting-suspended")]
        public bool? IsAlertingSuspended
        {
            // Nullable so that "not set" can be left out of the update. Only a non-null value is
            // sent.
            get;
            set;
        }

        /// <summary>
        /// The date this Supply Resource was placed in service.
        /// </summary>
        [FieldName("placed-in-service")]
        public ApiDateTime PlacedInServiceDateTime
        {
            get;
            set;
        }

        /// <summary>
        /// The serial number of this Supply resource.
        /// </summary>
        [FieldName("serial-number")]
        public string SerialNumber
        {
            get;
            set;
        }

        /// <summary>
        /// The Status of this Supply Resource.
        /// </summary>
        [FieldName("status")]
        [RequiredField]
        public new SupplyStatus Status
        {
            get
            {
                // The value is stored in Entity. The cast assumes it was set to a SupplyStatus.
                return (SupplyStatus)base.Status;
            }
            set
            {
                base.Status = value;
            }
        }

        /// <summary>
        /// The Supply Type of this Supply Resource.
        /// </summary>
        [FieldName("type")]
        [RequiredField]
        public new SupplyType Type
        {
            get
            {
                // The value is stored in Entity. The cast assumes it was set to a SupplyType.
                return (SupplyType)base.Type;
            }
            set
            {
                base.Type = value;
            }
        }

        /// <summary>
        /// The default constructor
        /// </summary>
        public Supply() : base()
        {
            //no-op
        }

        /// <summary>
        /// A constructor with the required parameters as input
        /// </summary>
        /// <param name="name">The display label</param>
        /// <param name="shortName">The short name/id</param>
        /// <param name="status">The required Status element</param>
        /// <param name="type">The required SupplyType element</param>
        public Supply(string name, string shortName, SupplyStatus status, SupplyType type)
            : base(name, shortName)
        {
            // Status and type are required fields. The full update string reads their Ids.
            Status = status;
            Type = type;
        }

        #region VariableString
        string IUpdatable.VariableString()
            => VariableString();

        string IUpdatable.VariableString(params string[] fields)
            => VariableString(fields);

        /// <summary>
        /// Full update. Status and type are always written, so both must be non-null. Optional
        /// fields are sent only when they are meaningful: dates later than ApiDateTime.Minimum, a
        /// non-empty serial, and an alerting flag that has a value. Example: serial "A 1" with no
        /// dates gives "...&amp;status=S&amp;type=T&amp;serial-number=A%201".
        /// </summary>
        internal override string VariableString()
        {
            StringBuilder vStr = new StringBuilder();
            vStr.Append(base.VariableString());
            vStr.Append($"&status={Status.Id}");
            vStr.Append($"&type={Type.Id}");

            // A date at or below Minimum counts as unset and is left out rather than sent as a
            // real date.
            if (ExpirationDateTime != null && ExpirationDateTime > ApiDateTime.Minimum)
            {
                vStr.Append($"&expiration={ExpirationDateTime.ToString()}");
            }
            if (PlacedInServiceDateTime != null && PlacedInServiceDateTime > ApiDateTime.Minimum)
            {
                vStr.Append($"&placed-in-service={PlacedInServiceDateTime.ToString()}");
            }
            if (!String.IsNullOrEmpty(SerialNumber))
            {
                // Escaped because a serial number is free text and may contain '&', '=' or spaces
                // that would break the query.
                vStr.Append($"&serial-number={System.Uri.EscapeDataString(SerialNumber)}");
            }
            if (IsAlertingSuspended.HasValue)
            {
                // bool.ToString gives "True" or "False", with a capital letter.
                vStr.Append($"&is-alerting-suspended={IsAlertingSuspended.Value.ToString()}");
            }
            return vStr.ToString();
        }

        /// <summary>
        /// Partial update keyed by C# property names such as "SerialNumber". Each listed field is
        /// written as it is, with none of the unset checks the full overload makes.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            StringBuilder vStr = new StringBuilder();
            vStr.Append(base.VariableString(fields));

            // A name given twice is appended twice. Unknown names are ignored here.
            foreach (string f in fields)
            {
                if (f == nameof(Status))
                {
                    vStr.Append($"&status={Status.Id}");
                }
                if (f == nameof(Type))
                {
                    vStr.Append($"&type={Type.Id}");
                }
                if (f == nameof(ExpirationDateTime))
                {
                    vStr.Append($"&expiration={ExpirationDateTime.ToString()}");
                }
                if (f == nameof(PlacedInServiceDateTime))
                {
                    vStr.Append($"&placed-in-service={PlacedInServiceDateTime.ToString()}");
                }
                if (f == nameof(SerialNumber))
                {
                    vStr.Append($"&serial-number={System.Uri.EscapeDataString(SerialNumber)}");
                }
                if (f == nameof(IsAlertingSuspended))
                {
                    vStr.Append($"&is-alerting-suspended={IsAlertingSuspended.ToString()}");
                }
            }

            return vStr.ToString();
        }
        #endregion
        internal static new string Path
        {
            // Hides the base Path, so supplies are created and read at this segment.
            get { return "supplies"; }
        }

        #region Agent History Accessors
        /// <summary>
        /// Loads the Supply's SupplyMovement history within the provided interval range
        /// </summary>
        /// <param name="connection">The connection to use for asynchronous communication</param>
        /// <param name="startDateTime">The lower bound</param>
        /// <param name="endDateTime">The upper bound</param>
        /// <returns>A Task representing the asynchronous operation of this resource</returns>
        public Task<BribeVexDataListResponse<SupplyMovement>> GetMovementHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            // All four history methods build the same shape of filter: this supply's Id, then an
            // inclusive range from start to end.
            ApiCollectionConvention<SupplyMovement> convention = ApiCollectionConvention<SupplyMovement>.Default;
            // The filter uses the C# property name. Renaming the property changes the field sent
            // to the server.
            convention.AddFilter(new ApiFilter(nameof(SupplyMovement.Supply), ApiFilterComparisonOperators.Equals, Id));
            // Both bounds are inclusive and apply to the entry time only. A movement that began
            // before start is not returned, even if it was still open.
            convention.AddFilter(new ApiFilter(nameof(SupplyMovement.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter(nameof(SupplyMovement.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            // LoadAll is used so that results beyond a single page are also loaded.
            return LoadAll<SupplyMovement>(connection, convention);
        }

        /// <summary>
        /// Loads the Supply's SupplyStatusChange history within the provided interval range
        /// </summary>
        /// <param name="connection">The connection to use for asynchronous communication</param>
        /// <param name="startDateTime">The lower bound</param>
        /// <param name="endDateTime">The upper bound</param>
        /// <returns>A Task representing the asynchronous operation of this resource</returns>
        public Task<BribeVexDataListResponse<SupplyStatusChange>> GetStatusChangeHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            ApiCollectionConvention<SupplyStatusChange> convention = ApiCollectionConvention<SupplyStatusChange>.Default;
            // Matched on this supply's Id, so the supply must already exist on the server.
            convention.AddFilter(new ApiFilter(nameof(SupplyStatusChange.Supply), ApiFilterComparisonOperators.Equals, Id));
            // Filters on when the change was entered, with inclusive bounds.
            convention.AddFilter(new ApiFilter(nameof(SupplyStatusChange.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter(nameof(SupplyStatusChange.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll<SupplyStatusChange>(connection, convention);
        }

        /// <summary>
        /// Loads the Supply's SupplyTelemetry history within the provided interval range
        /// </summary>
        /// <param name="connection">The connection to use for asynchronous communication</param>
        /// <param name="startDateTime">The lower bound</param>
        /// <param name="endDateTime">The upper bound</param>
        /// <returns>A Task representing the asynchronous operation of this resource</returns>
        public Task<BribeVexDataListResponse<SupplyTelemetry>> GetTelemetryHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            ApiCollectionConvention<SupplyTelemetry> convention = ApiCollectionConvention<SupplyTelemetry>.Default;
            // Telemetry is linked through ResourceReporting, not a Supply property, so the filter
            // targets that property.
            convention.AddFilter(new ApiFilter(nameof(SupplyTelemetry.ResourceReporting), ApiFilterComparisonOperators.Equals, Id));
            // Telemetry is bounded by the read time rather than an entered time.
            convention.AddFilter(new ApiFilter(nameof(SupplyTelemetry.DateRead), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter(nameof(SupplyTelemetry.DateRead), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll<SupplyTelemetry>(connection, convention);
        }

        /// <summary>
        /// Loads the Supply's SupplyContainerHistory history within the provided interval range
        /// </summary>
        /// <param name="connection">The connection to use for asynchronous communication</param>
        /// <param name="startDateTime">The lower bound</param>
        /// <param name="endDateTime">The upper bound</param>
        /// <returns>A Task representing the asynchronous operation of this resource</returns>
        public Task<BribeVexDataListResponse<SupplyContainerHistory>> GetContainerHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime)
        {
            ApiCollectionConvention<SupplyContainerHistory> convention = ApiCollectionConvention<SupplyContainerHistory>.Default;
            // Container history names the supply Entity, so the filter targets that property.
            convention.AddFilter(new ApiFilter(nameof(SupplyContainerHistory.Entity), ApiFilterComparisonOperators.Equals, Id));
            convention.AddFilter(new ApiFilter(nameof(SupplyContainerHistory.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
            convention.AddFilter(new ApiFilter(nameof(SupplyContainerHistory.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

            return LoadAll<SupplyContainerHistory>(connection, convention);
        }
        #endregion Agent History Accessors

        /// <summary>
        /// Returns the Name of this Supply Resource
        /// </summary>
        /// <returns>the Name of this</returns>
        public override string ToString()
        {
            // Returns null when the supply has no name.
            return Name;
        }
    }
}
