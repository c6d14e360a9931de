using System;
using System.Text;
using System.Threading.Tasks;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>Equipment</c> class represents the client side data object used to send and receive data about
	/// a piece of equipment to and from BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed deletable.
	/// </remarks>
	[Serializable, ElementType("equipment")]
	public class Equipment : Entity, IUpdatable
	{
		/// <summary>
		/// Constructs an empty <c>Equipment</c> object.
		/// </summary>
		public Equipment()
		{
		}

		/// <summary>
		/// Constructs an <c>Equipment</c> object with the specified name, status, type, service status, and short name.
		/// </summary>
		/// <param name="name">The name of the equipment.</param>
		/// <param name="status">The reference object for the status of the equipment.</param>
		/// <param name="type">The type of the equipment.</param>
		/// <param name="serviceStatus">The reference object for the service status of the equipment.</param>
		/// <param name="shortName">The short name of the equipment.</param>
		/// <remarks>
		/// Assumed creatable.
		/// </remarks>
		public Equipment(string name, EquipmentStatus status, EquipmentType type, EquipmentServiceStatus serviceStatus, string shortName) : base(name, shortName)
		{
			Status = status;
			Type = type;
			ServiceStatus = serviceStatus;
		}

		/// <summary>
		/// The annual value of the equipment.
		/// </summary>
		[FieldName("annual-value")]
		public decimal? AnnualValue { get; set; }

		/// <summary>
		/// The assigned area of the equipment.
		/// </summary>
		[FieldName("assigned-area")]
		public LocationType AssignedArea { get; set; }

		/// <summary>
		/// Whether or not this piece of equipment is a capital equipment.
		/// </summary>
		[FieldName("capital-equipment")]
		public bool? IsCapitalEquipment { get; set; }

		/// <summary>
		/// Get the current rental information of the equipment.
		/// </summary>
		[FieldName("current-rental-information")]
		public RentalInformation CurrentRentalInformation { get; protected set; }

		/// <summary>
		/// The depreciation date of the equipment.
		/// </summary>
		[FieldName("depreciation-date")]
		public ApiDateTime DepreciationDate { get; set; }

		/// <summary>
		/// The expiration date of the equipment.
		/// </summary>
		[FieldName("expiration")]
		public ApiDateTime ExpirationDate { get; set; }

		/// <summary>
		/// The fixed asset number of the equipment.
		/// </summary>
		[FieldName("fixed-asset-number")]
		public string FixedAssetNumber { get; set; }

		/// <summary>
		/// Gets whether or not the equipment is alerting suspended.
		/// </summary>
		[FieldName("is-alerting-suspended")]
		public bool? IsAlertingSuspended { get; set; }

		/// <summary>
		/// Get the last maintenance work order.
		/// </summary>
		[FieldName("last-maintenance")]
		public WorkOrder LastMaintenance { get; protected set; }

		/// <summary>
		/// The manufacturer of the equipment.
		/// </summary>
		[FieldName("manufacturer")]
		public string Manufacturer { get; set; }

		/// <summary>
		/// The model of the equipment.
		/// </summary>
		[FieldName("model")]
		public string Model { get; set; }

		/// <summary>
		/// Get the next scheduled maintenance.
		/// </summary>
		[FieldName("next-scheduled-maintenance")]
		public WorkOrder NextScheduledMaintenance { get; protected set; }

		/// <summary>
		/// The owner of the equipment.
		/// </summary>
		[FieldName("owner")]
		public string Owner { get; set; }

		/// <summary>
		/// The permanent location of the equipment.
		/// </summary>
		[FieldName("permanent-location")]
		public Location PermanentLocation { get; set; }

		/// <summary>
		/// The placed in service date of the equipment.
		/// </summary>
		[FieldName("placed-in-service")]
		public ApiDateTime PlacedInServiceDate { get; set; }

		/// <summary>
		/// Gets whether or not the equipment is a rental.
		/// </summary>
		[FieldName("rental")]
		public bool? Rental { get; protected set; }

		/// <summary>
		/// The secondary fixed asset number of the equipment.
		/// </summary>
		[FieldName("secondary-fixed-asset-number")]
		public string SecondaryFixedAssetNumber { get; set; }

		/// <summary>
		/// The serial number of the equipment.
		/// </summary>
		[FieldName("serial-number")]
		public string SerialNumber { get; set; }

		/// <summary>
		/// The reference object for the service status of the equipment.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("service-status"), RequiredField]
		public EquipmentServiceStatus ServiceStatus { get; set; }

		/// <summary>
		/// Gets the 7 day utilization percentage value representing the device usage.
		/// </summary>
		[FieldName("seven-day-utilization")]
		public decimal? SevenDayUtilization { get; set; }

		/// <summary>
		/// The reference object for the status of the equipment.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("status"), RequiredField]
		public new EquipmentStatus Status
		{
			get
			{
				return (EquipmentStatus)base.Status;
			}
			set
			{
				base.Status = value;
			}
		}

		/// <summary>
		/// The type of the equipment.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("type"), RequiredField]
		public new EquipmentType Type
		{
			get
			{
				return (EquipmentType)base.Type;
			}
			set
			{
				base.Type = value;
			}
		}

		/// <summary>
		/// The value of the equipment.
		/// </summary>
		[FieldName("value")]
		public decimal? Value { get; set; }

		string IUpdatable.VariableString()
		{
			return VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return VariableString(fields);
		}

		internal override string VariableString()
		{
			// Starts from the base class's text, and every pair added here begins with '&' so it
			// chains onto it.
			var builder = new StringBuilder(base.VariableString());

			// Required fields are always written. Their reference objects must be set, because
			// only the Id of each is sent.
			builder.AppendFormat("&service-status={0}", ServiceStatus.Id);
			builder.AppendFormat("&status={0}", Status.Id);
			builder.AppendFormat("&type={0}", Type.Id);

			// Nullable optional values are written only when they are set, so an unset field is
			// left out of the request rather than sent empty.
			if (AnnualValue.HasValue)
			{
				builder.AppendFormat("&annual-value={0}", AnnualValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			if (IsCapitalEquipment.HasValue)
			{
				builder.AppendFormat("&capital-equipment={0}", IsCapitalEquipment.Value.ToString());
			}

			// A date at or below ApiDateTime.Minimum counts as unset and is left out.
			if (DepreciationDate > ApiDateTime.Minimum)
			{
				builder.AppendFormat("&depreciation-date={0}", DepreciationDate.ToString());
			}

			if (ExpirationDate > ApiDateTime.Minimum)
			{
				builder.AppendFormat("&expiration={0}", ExpirationDate.ToString());
			}

			// Free text is passed through Uri.EscapeDataString so that an '&' or '=' inside a
			// value cannot split the pairs. For example, "A&B" is sent as "A%26B".
			if (!string.IsNullOrEmpty(FixedAssetNumber))
			{
				builder.AppendFormat("&fixed-asset-number={0}", System.Uri.EscapeDataString(FixedAssetNumber));
			}

			if (!string.IsNullOrEmpty(Manufacturer))
			{
				builder.AppendFormat("&manufacturer={0}", System.Uri.EscapeDataString(Manufacturer));
			}

			if (!string.IsNullOrEmpty(Model))
			{
				builder.AppendFormat("&model={0}", System.Uri.EscapeDataString(Model));
			}

			if (!string.IsNullOrEmpty(Owner))
			{
				builder.AppendFormat("&owner={0}", System.Uri.EscapeDataString(Owner));
			}
			
			if (PlacedInServiceDate > ApiDateTime.Minimum)
			{
				builder.AppendFormat("&placed-in-service={0}", PlacedInServiceDate.ToString());
			}

			if (!string.IsNullOrEmpty(SecondaryFixedAssetNumber))
			{
				builder.AppendFormat("&secondary-fixed-asset-number={0}", System.Uri.EscapeDataString(SecondaryFixedAssetNumber));
			}

			if (!string.IsNullOrEmpty(SerialNumber))
			{
				builder.AppendFormat("&serial-number={0}", System.Uri.EscapeDataString(SerialNumber));
			}

			if (Value.HasValue)
			{
				builder.AppendFormat("&value={0}", Value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			if (IsAlertingSuspended.HasValue)
			{
				builder.AppendFormat("&is-alerting-suspended={0}", IsAlertingSuspended.Value.ToString());
			}
			
			// This is skipped when AssignedArea is null or its Id is empty.
			if (!string.IsNullOrEmpty(AssignedArea?.Id))
			{
				builder.AppendFormat("&assigned-area={0}", AssignedArea.Id);
			}

			if (SevenDayUtilization.HasValue)
			{
				builder.AppendFormat("&seven-day-utilization={0}", SevenDayUtilization.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			return builder.ToString();
		}

		/// <summary>
		/// This builds text for a partial update. Entries in fields are C# property names such as
		/// "SerialNumber", not the hyphenated wire names. Names not handled here add nothing in
		/// this method. Each listed field is written without the set/unset checks of the full form,
		/// and a name listed twice is written twice.
		/// </summary>
		internal override string VariableString(params string[] fields)
		{
			var builder = new StringBuilder(base.VariableString(fields));

			foreach(string field in fields)
			{
				switch(field)
				{
					case "ServiceStatus":
						builder.AppendFormat("&service-status={0}", ServiceStatus.Id);
						break;
					case "Status":
						builder.AppendFormat("&status={0}", Status.Id);
						break;
					case "Type":
						builder.AppendFormat("&type={0}", Type.Id);
						break;
					case "AnnualValue":
						builder.AppendFormat("&annual-value={0}", AnnualValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
						break;
					case "IsCapitalEquipment":
						builder.AppendFormat("&capital-equipment={0}", IsCapitalEquipment.Value.ToString());
						break;
					case "IsAlertingSuspended":
						builder.AppendFormat("&is-alerting-suspended={0}", IsAlertingSuspended.Value.ToString());
						break;
					case "DepreciationDate":
						builder.AppendFormat("&depreciation-date={0}", DepreciationDate.ToString());
						break;
					case "ExpirationDate":
						builder.AppendFormat("&expiration={0}", ExpirationDate.ToString());
						break;
					case "FixedAssetNumber":
						builder.AppendFormat("&fixed-asset-number={0}", System.Uri.EscapeDataString(FixedAssetNumber));
						break;
					case "Manufacturer":
						builder.AppendFormat("&manufacturer={0}", System.Uri.EscapeDataString(Manufacturer));
						break;
					case "Model":
						builder.AppendFormat("&model={0}", System.Uri.EscapeDataString(Model));
						break;
					case "Owner":
						builder.AppendFormat("&owner={0}", System.Uri.EscapeDataString(Owner));
						break;
					case "PlacedInServiceDate":
						builder.AppendFormat("&placed-in-service={0}", PlacedInServiceDate.ToString());
						break;
					case "SecondaryFixedAssetNumber":
						builder.AppendFormat("&secondary-fixed-asset-number={0}", System.Uri.EscapeDataString(SecondaryFixedAssetNumber));
						break;
					case "SerialNumber":
						builder.AppendFormat("&serial-number={0}", System.Uri.EscapeDataString(SerialNumber));
						break;
					case "Value":
						builder.AppendFormat("&value={0}", Value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
						break;
					case "AssignedArea":
						builder.AppendFormat("&assigned-area={0}", AssignedArea.Id);
						break;
					case "SevenDayUtilization":
						builder.AppendFormat("&seven-day-utilization={0}", SevenDayUtilization?.ToString(System.Globalization.CultureInfo.InvariantCulture));
						break;
				}
			}
			return builder.ToString();
		}

		internal static string Path
		{
			get { return "equipment"; }
		}

		/// <summary>
		/// Assigns a permanent location for the equipment in BribeVex.
		/// </summary>
		/// <param name="connection">The Api Connection to use</param>
		/// <returns>A Task which returns an API response object containing the equipment object and any warnings/error messages.</returns>
		/// <remarks>
		/// Uses api method POST /api/{api version}/rest/equipment/{id}/assign-permanent-location
		/// </remarks>
		public Task<BribeVexResponse> AssignPermanentLocation(IApiConnection connection)
		{
			// The target is the by-id URL plus the serializer's extension, for example
			// ".../equipment/{id}.json". The body carries only the escaped PermanentLocation Id.
			return connection.Post(string.Format("{0}.{1}", connection.CreateByIdUrl<Equipment>(Id), connection.Serializer.Extension),
				string.Format("permanent-location={0}", System.Uri.EscapeDataString(PermanentLocation.Id)));
		}

		/// <summary>
		/// Unassigns the permanent location for the equipment in BribeVex.
		/// </summary>
		/// <param name="connection">The API connection to use.</param>
		/// <returns>A Task which returns an API response object containing the equipment object and any warnings/error messages.</returns>
		/// <remarks>
		/// Assumes the full URL is <c>{host}{subpath}/api/{version}/rest/equipment/{id}.(xml|json)</c>.
		/// BribeVex requires a POST with the permanent location set to the empty string.
		/// </remarks>
		public Task<BribeVexResponse> UnassignPermanentLocation(IApiConnection connection)
		{
			// Sending the key with an empty value clears the permanent location.
			return connection.Post(string.Format("{0}.{1}", connection.CreateByIdUrl<Equipment>(Id), connection.Serializer.Extension), "permanent-location=");
		}
		
		/// <summary>
		/// Retrieves a list of <c>EquipmentMovement</c> objects associated with the equipment during a given date range. Pagination is available for this endpoint. The first page of results will be returned when no pagination information is provided.
		/// </summary>
		/// <param name="connection">The Api Connection to use</param>
		/// <param name="startDateTime">The start date time criteria, in BribeVex format.</param>
		/// <param name="endDateTime">The end date time criteria, in BribeVex format.</param>
		/// <param name="convention">(Optional) The collection convention to use for pagination.</param>
		/// <returns>A Task which returns an API response object containing a list of <c>EquipmentMovement</c> objects.</returns>
		public Task<BribeVexDataListResponse<EquipmentMovement>> GetMovementHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime, ApiCollectionConvention<EquipmentMovement> convention = null)
		{
			// If no convention is supplied, ApiCollectionConvention.Default is used.
			if (convention == null)
				convention = ApiCollectionConvention<EquipmentMovement>.Default;

			// Any filters already on the convention are cleared, so only the three below apply.
			// Paging settings on the convention are what remain of the caller's choices.
			convention.ClearFilters();

			// These filters match this equipment's Id and an inclusive range from startDateTime to
			// endDateTime.
			convention.AddFilter(new ApiFilter(nameof(EquipmentMovement.Equipment), ApiFilterComparisonOperators.Equals, Id));
			convention.AddFilter(new ApiFilter(nameof(EquipmentMovement.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
			convention.AddFilter(new ApiFilter(nameof(EquipmentMovement.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);
			
			return LoadAll<EquipmentMovement>(connection, convention);
		}
		
		/// <summary>
		/// Retrieves a list of <c>EquipmentTelemetry</c> objects associated with the equipment during a given date range. Pagination is available for this endpoint. The first page of results will be returned when no pagination information is provided.
		/// </summary>
		/// <param name="connection">The Api Connection to use</param>
		/// <param name="startDateTime">The start date time criteria, in BribeVex format.</param>
		/// <param name="endDateTime">The end date time criteria, in BribeVex format.</param>
		/// <param name="convention">(Optional) The collection convention to use for pagination.</param>
		/// <returns>A Task which returns an API response object containing a list of <c>EquipmentTelemetry</c> objects.</returns>
		public Task<BribeVexDataListResponse<EquipmentTelemetry>> GetTelemetryHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime, ApiCollectionConvention<EquipmentTelemetry> convention = null)
		{
			if (convention == null)
				convention = ApiCollectionConvention<EquipmentTelemetry>.Default;

			convention.ClearFilters();
			
			// Telemetry is keyed by ResourceReporting and DateRead rather than by Equipment and
			// EnteredDateTime.
			convention.AddFilter(new ApiFilter(nameof(EquipmentTelemetry.ResourceReporting), ApiFilterComparisonOperators.Equals, Id));
			convention.AddFilter(new ApiFilter(nameof(EquipmentTelemetry.DateRead), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
			convention.AddFilter(new ApiFilter(nameof(EquipmentTelemetry.DateRead), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

			return LoadAll<EquipmentTelemetry>(connection, convention);
		}
		
		/// <summary>
		/// Retrieves a list of <c>EquipmentStatusChange</c> objects associated with the equipment during a given date range. Pagination is available for this endpoint. The first page of results will be returned when no pagination information is provided.
		/// </summary>
		/// <param name="connection">The Api Connection to use</param>
		/// <param name="startDateTime">The start date time criteria, in BribeVex format.</param>
		/// <param name="endDateTime">The end date time criteria, in BribeVex format.</param>
		/// <param name="convention">(Optional) The collection convention to use for pagination.</param>
		/// <returns>A Task which returns an API response object containing a list of <c>EquipmentStatusChange</c> objects.</returns>
		public Task<BribeVexDataListResponse<EquipmentStatusChange>> GetStatusChangeHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime, ApiCollectionConvention<EquipmentStatusChange> convention = null)
		{
			if (convention == null)
				convention = ApiCollectionConvention<EquipmentStatusChange>.Default;

			convention.ClearFilters();

			convention.AddFilter(new ApiFilter(nameof(EquipmentStatusChange.Equipment), ApiFilterComparisonOperators.Equals, Id));
			convention.AddFilter(new ApiFilter(nameof(EquipmentStatusChange.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
			convention.AddFilter(new ApiFilter(nameof(EquipmentStatusChange.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

			return LoadAll<EquipmentStatusChange>(connection, convention);
		}
		
		/// <summary>
		/// Retrieves a list of <c>EquipmentServiceStatusChange</c> objects associated with the equipment during a given date range. Pagination is available for this endpoint. The first page of results will be returned when no pagination information is provided.
		/// </summary>
		/// <param name="connection">The Api Connection to use</param>
		/// <param name="startDateTime">The start date time criteria, in BribeVex format.</param>
		/// <param name="endDateTime">The end date time criteria, in BribeVex format.</param>
		/// <param name="convention">(Optional) The collection convention to use for pagination.</param>
		/// <returns>A Task which returns an API response object containing a list of <c>EquipmentServiceStatusChange</c> objects.</returns>
		public Task<BribeVexDataListResponse<EquipmentServiceStatusChange>> GetServiceStatusChangeHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime, ApiCollectionConvention<EquipmentServiceStatusChange> convention = null)
		{
			if (convention == null)
				convention = ApiCollectionConvention<EquipmentServiceStatusChange>.Default;

			convention.ClearFilters();

			convention.AddFilter(new ApiFilter(nameof(EquipmentServiceStatusChange.Equipment), ApiFilterComparisonOperators.Equals, Id));
			convention.AddFilter(new ApiFilter(nameof(EquipmentServiceStatusChange.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
			convention.AddFilter(new ApiFilter(nameof(EquipmentServiceStatusChange.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

			return LoadAll<EquipmentServiceStatusChange>(connection, convention);
		}

		/// <summary>
		/// Retrieves a list of <c>EquipmentContainerHistory</c> objects associated with the equipment during a given date range. Pagination is available for this endpoint. The first page of results will be returned when no pagination information is provided.
		/// </summary>
		/// <param name="connection">The Api Connection to use</param>
		/// <param name="startDateTime">The start date time criteria, in BribeVex format.</param>
		/// <param name="endDateTime">The end date time criteria, in BribeVex format.</param>
		/// <param name="convention">(Optional) The collection convention to use for pagination.</param>
		/// <returns>A Task which returns an API response object containing a list of <c>EquipmentContainerHistory</c> objects.</returns>
		public Task<BribeVexDataListResponse<EquipmentContainerHistory>> GetContainerHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime, ApiCollectionConvention<EquipmentContainerHistory> convention = null)
		{
			if (convention == null)
				convention = ApiCollectionConvention<EquipmentContainerHistory>.Default;

			convention.ClearFilters();

			// Container history is matched on its Entity field, not on an Equipment field.
			convention.AddFilter(new ApiFilter(nameof(EquipmentContainerHistory.Entity), ApiFilterComparisonOperators.Equals, Id));
			convention.AddFilter(new ApiFilter(nameof(EquipmentContainerHistory.EnteredDateTime), ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
			convention.AddFilter(new ApiFilter(nameof(EquipmentContainerHistory.EnteredDateTime), ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);

			return LoadAll<EquipmentContainerHistory>(connection, convention);
		}
		
		/// <summary>
		/// Converts the value of this object to its equivalent string representation.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// This returns Name as it stands, so it is null when Name was never set.
			return this.Name;
		}
	}
}
