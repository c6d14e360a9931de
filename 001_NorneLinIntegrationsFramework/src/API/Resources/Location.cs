using System;
using System.Text;
using System.Security.Cryptography;
using System.Threading.Tasks;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// Provides access to manage and report on a location in BribeVex.
	/// </summary>
	[Serializable]
	[ElementType("location")]
	public class Location: ReferenceResource, IUpdatable, ICustomAttributes, ITelemetry, IActivatable
	{

		/// <summary>
		/// Constructs a new Location object with no prior BribeVex identity and no property values.
		/// </summary>
		public Location()
		{
			// Init must run in every constructor because VariableString reads Count on these lists
			// without null checks.
			Init();
		}

		/// <summary>
		/// Constructs a new Location object with no prior BribeVex identity.
		/// </summary>
		/// <param name="name">The name of this location must be unique within BribeVex.</param>
		/// <param name="locationLevel">A valid LocationLevelId for this location.</param>
		/// <param name="parentLocation">A Location Object as the Parent for this object.</param>
		public Location(string name, LocationLevel locationLevel, Location parentLocation)
		{
			// Init runs before the assignments so the lists exist even if a caller later reads
			// them on a partly filled Location.
			Init();
			Name = name;
			LocationLevel = locationLevel;
			ParentLocation = parentLocation;
		}

		/// <summary>
		/// Initializes the Attributes, Children, LastTelemetryComplianceLogs, LastTelemetryCorrectiveActions,
		/// LastTelemetryReadings, LocationTypes, OpenAlerts, ParentHierarchy, and TelemetryRanges
		/// objects.
		/// </summary>
		private void Init()
		{
			Attributes = new BribeVexList<ResourceAttribute>();
			Children = new BribeVexList<Location>();
			LastTelemetryComplianceLogs = new BribeVexList<TelemetryComplianceLog>();
			LastTelemetryCorrectiveActions = new BribeVexList<TelemetryCorrectiveAction>();
			LastTelemetryReadings = new BribeVexList<LastTelemetryReading>();
			LocationTypes = new BribeVexList<LocationType>();
			OpenAlerts = new BribeVexList<Alert>();
			ParentHierarchy = new BribeVexList<Location>();
			TelemetryRanges = new BribeVexList<TelemetryRange>();
			Sensors = new BribeVexList<Sensor>();
			Departments = new BribeVexList<Department>();
		}

		/// <summary>
		/// Retrieves a list of Locations by BribeVex LocationType.
		/// </summary>
		/// <param name="connection">An active Connection to an BribeVex server.</param>
		/// <param name="locationType">The LocationType to search for associated Locations.</param>
		/// <param name="convention">An (optional) convention containing additional filters, sorts, and paging directives.</param>
		/// <returns>BribeVexResponse containing a list of valid Locations.</returns>
		[ApiMethod("/api/2.0/rest/locations/by-type/{type-id}", ApiRequestType.Get)]
		public static Task<BribeVexDataListResponse<Location>> LoadAllByType(IApiConnection connection, LocationType locationType, ApiCollectionConvention<Location> convention = null)
		{
			// Only locationType.Id is used, so a null locationType throws. With a RestUrl of
			// ".../rest/", Id 5 and extension "json", the URL is
			// ".../rest/locations/by-type/5.json".
			return connection.GetResourceList<Location>(String.Format("{0}locations/by-type/{1}.{2}", connection.RestUrl(typeof(Location)), locationType.Id, connection.Serializer.Extension), convention);
		}

		/// <summary>
		/// The required name of this Location which must be unique within BribeVex.
		/// </summary>
		[RequiredField]
		[FieldName("name")]
		public string Name { get; set; }

		/// <summary>
		/// Required to create new Location and may not be modified. The LocationLevel determines where in the Location hierarchy the Location is placed.
		/// </summary>
		[RequiredField]
		[FieldName("location-level")]
		public LocationLevel LocationLevel { get; set; }

		/// <summary>
		/// Read Only property.  Indicates whether the Location has any children.
		/// </summary>
		[FieldName("has-children")]
		public bool? HasChildren { get; protected set; }

		/// <summary>
		/// Required to create a new Location. Determines where in the Location hierarchy the Location is placed.
		/// </summary>
		[RequiredField]
		[FieldName("parent-location")]
		public Location ParentLocation { get; set; }

		/// <summary>
		/// Optional field specifying the current status of the Location.
		/// </summary>
		[FieldName("location-status")]
		public LocationStatus LocationStatus { get; set; }

		/// <summary>
		/// Read-Only field. Lists Sensors assigned to the Location.
		/// </summary>
		[FieldName("sensors")]
		public BribeVexList<Sensor> Sensors { get; protected set; }

		/// <summary>
		/// Optional, this is the short name used by the Location.
		/// </summary>
		[FieldName("short-name")]
		public string ShortName { get; set; }

		/// <summary>
		/// Optional field containing miscellaneous notes for the Location.
		/// </summary>
		[FieldName("notes")]
		[AllowInvalidCharacters]
		[Multiline]
		public string Notes { get; set; }

		/// <summary>
		/// Optional field noting if alerting should be suspended for this Location.
		/// </summary>
		[FieldName("is-alerting-suspended")]
		public bool? IsAlertingSuspended { get; set; }

		/// <summary>
		/// Optional date and time of the last low battery event reported for this Location.
		/// </summary>
		[FieldName("last-monitor-low-battery")]
		public ApiDateTime LastMonitorLowBattery { get; set; }

		/// <summary>
		/// Read-Only list of TelemetryCompliance logs for the last 30 days for Locations that have alerts with Temperature Compliance policies assigned.
		/// </summary>
		[FieldName("last-telemetry-compliance-logs")]
		public BribeVexList<TelemetryComplianceLog> LastTelemetryComplianceLogs { get; protected set; }

		/// <summary>
		/// Read-Only list of TelemetryCorrectiveAction log since the latest monitor start.
		/// </summary>
		[FieldName("last-telemetry-corrective-actions")]
		public BribeVexList<TelemetryCorrectiveAction> LastTelemetryCorrectiveActions { get; protected set; }

		/// <summary>
		/// Read-Only list of the most recent data for all telemetry capturing locations since the latest monitor start.
		/// </summary>
		[FieldName("last-telemetry-readings")]
		public BribeVexList<LastTelemetryReading> LastTelemetryReadings { get; protected set; }

		/// <summary>
		/// Read-Only property containing LocationTypes related to a location.
		/// </summary>
		[FieldName("location-types")]
		public BribeVexList<LocationType> LocationTypes { get; set; }

		/// <summary>
		/// Read-Only property containing the current telemetry ranges for the Location.
		/// </summary>
		[FieldName("telemetry-ranges")]
		public BribeVexList<TelemetryRange> TelemetryRanges { get; set; }

		/// <summary>
		/// Optional Map associated to the location.
		/// </summary>
		[FieldName("map-location")]
		public Map MapLocation { get; protected set; }

		/// <summary>
		/// Optional list of ResourceAttributes for this Location.  Attributes may be inheritable and non-overridable.
		/// </summary>
		[FieldName("attributes")]
		public BribeVexList<ResourceAttribute> Attributes { get; set; }

		/// <summary>
		/// Read-Only list of the child Locations of this Location.
		/// </summary>
		[FieldName("children")]
		public BribeVexList<Location> Children { get; protected set; }

		/// <summary>
		/// Read-Only list of the Departments associated to this Location.
		/// </summary>
		[FieldName("departments")]
		public BribeVexList<Department> Departments { get; protected set; }

		/// <summary>
		/// Read-Only list of the open Alerts for this Location.
		/// </summary>
		[FieldName("open-alerts")]
		public BribeVexList<Alert> OpenAlerts { get; protected set; }

		/// <summary>
		/// Read-Only list of the Locations above this Location in the hierarchy.
		/// </summary>
		[FieldName("parent-hierarchy")]
		public BribeVexList<Location> ParentHierarchy { get; protected set; }

		/// <summary>
		/// Explicit interface members forward to the internal overrides so IUpdatable callers use
		/// the same request text as internal code.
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
		/// Name, LocationLevel and ParentLocation are written without null checks, so all three
		/// must be set before this is called; a null Name makes Uri.EscapeDataString throw, and a
		/// null LocationLevel or ParentLocation throws on the Id access.
		/// </summary>
		internal override string VariableString()
		{
			StringBuilder sb = new StringBuilder(base.VariableString());
			// EscapeDataString percent-encodes reserved characters, so a name such as "A&B"
			// becomes "A%26B" and cannot split into a second pair.
			sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
			sb.AppendFormat("&location-level={0}", LocationLevel.Id);
			sb.AppendFormat("&parent-location={0}", ParentLocation.Id);

			if (LocationStatus != null && !String.IsNullOrEmpty(LocationStatus.Id))
			{
				sb.AppendFormat("&location-status={0}", LocationStatus.Id);
			}

			// Empty collections are skipped entirely. Init guarantees these lists are never null
			// on a constructed object, so Count is safe to read.
			if (LocationTypes.Count > 0)
			{
				sb.Append(LocationTypes.ToApiAddString("location-types"));
			}
			if (TelemetryRanges.Count > 0)
			{
				sb.Append(TelemetryRanges.ToApiAddString("telemetry-ranges"));
			}
			if (Departments.Count > 0)
			{
				sb.Append(Departments.ToApiAddString("departments"));
			}
			// A value equal to ApiDateTime.Minimum counts as unset and is left out, the same as
			// null.
			if (LastMonitorLowBattery != null && LastMonitorLowBattery > ApiDateTime.Minimum)
			{
				sb.AppendFormat("&last-monitor-low-battery={0}", LastMonitorLowBattery.ToString());
			}
			// Empty strings are treated like null and are omitted rather than sent as blank
			// values.
			if (!String.IsNullOrEmpty(ShortName))
			{
				sb.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));
			}
			if (!String.IsNullOrEmpty(Notes))
			{
				sb.AppendFormat("&notes={0}", System.Uri.EscapeDataString(Notes));
			}
			if (IsAlertingSuspended != null)
			{
				// bool.ToString yields "True" or "False", capitalised, and that text is sent
				// as-is.
				sb.AppendFormat("&is-alerting-suspended={0}", IsAlertingSuspended.Value.ToString());
			}
			// Attributes are appended last, after all the scalar and list fields.
			ResourceAttribute.ApplyAttributesToVariableString(sb, Attributes);
			return sb.ToString();
		}

		/// <summary>
		/// Writes only the named fields, matched case-sensitively against the property names. An
		/// unknown name is ignored, and a repeated name appends its pair again. None of the
		/// branches check for null, so every field named here must hold a value.
		/// </summary>
		internal override string VariableString(params string[] fields)
		{
			StringBuilder sb = new StringBuilder(base.VariableString(fields));
			foreach (var field in fields)
			{
				if (field == "Name")
				{
					sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
				}
				else if (field == "LocationLevel")
				{
					sb.AppendFormat("&location-level={0}", LocationLevel.Id);
				}
				else if (field == "ParentLocation")
				{
					sb.AppendFormat("&parent-location={0}", ParentLocation.Id);
				}
				else if (field == "LocationStatus")
				{
					// Unlike the full VariableString, this has no check that LocationStatus or its
					// Id is set.
					sb.AppendFormat("&location-status={0}", LocationStatus.Id);
				}
				else if (field == "LocationTypes")
				{
					sb.Append(LocationTypes.ToApiAddString("location-types"));
				}
				else if (field == "TelemetryRanges")
				{
					sb.Append(TelemetryRanges.ToApiAddString("telemetry-ranges"));
				}
				else if (field == "Departments")
				{
					sb.Append(Departments.ToApiAddString("departments"));
				}
				else if (field == "LastMonitorLowBattery")
				{
					sb.AppendFormat("&last-monitor-low-battery={0}", LastMonitorLowBattery.ToString());
				}
				else if (field == "ShortName")
				{
					sb.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));
				}
				else if (field == "Notes")
				{
					sb.AppendFormat("&notes={0}", System.Uri.EscapeDataString(Notes));
				}
				else if (field == "IsAlertingSuspended")
				{
					// A null IsAlertingSuspended throws here because .Value is read directly.
					sb.AppendFormat("&is-alerting-suspended={0}", IsAlertingSuspended.Value.ToString());
				}
				else if (field == "Attributes")
				{
					ResourceAttribute.ApplyAttributesToVariableString(sb, Attributes);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// This is the resource segment used for Location URLs.
		/// </summary>
		internal static string Path
		{
			get
			{
				return "locations";
			}
		}

		/// <summary>
		/// Retrieves the Locations under the current Enterprise.
		/// </summary>
		/// <param name="connection">An active ApiConnection.</param>
		/// <param name="convention">Optional extensions to apply to the BribeVex request.</param>
		/// <returns>The Enterprise.</returns>
		[ApiMethod("/api/2.0/rest/locations/enterprise", ApiRequestType.Get)]
		public static Task<BribeVexDataResponse<Location>> GetEnterprise(IApiConnection connection, ApiCollectionConvention<Location> convention = null)
		{
			return Location.Load<Location>(connection, "enterprise", convention);
		}

		/// <summary>
		/// Retrieves the Locations under the current Root Location. This should normally return the Enterprise and is a shortcut to finding that Location.
		/// </summary>
		/// <param name="connection">An active ApiConnection.</param>
		/// <param name="convention">Optional extensions to apply to the BribeVex request.</param>
		/// <returns>The Enterprise.</returns>
		[ApiMethod("/api/2.0/rest/locations/root", ApiRequestType.Get)]
		public static Task<BribeVexDataResponse<Location>> GetRoot(IApiConnection connection, ApiCollectionConvention<Location> convention = null)
		{
			return Resource.Load<Location>(connection, "root", convention);
		}


		/// <summary>
		/// Retrieves the telemetry history for this location.
		/// </summary>
		/// <param name="connection">An active API Connection.</param>
		/// <param name="startDateTime">The beginning of the range to retrieve (inclusive).</param>
		/// <param name="endDateTime">The end of the range to retrieve (inclusive).</param>
		/// <param name="convention">An (optional) convention containing additional filters, sorts, and paging directives.</param>
		/// <returns>BribeVexResponse containing a list of LocationTelemetry readings.</returns>
		public Task<BribeVexDataListResponse<LocationTelemetry>> GetTelemetryHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime, ApiCollectionConvention<LocationTelemetry> convention = null)
		{
			if (convention == null)
			{
				convention = ApiCollectionConvention<LocationTelemetry>.Default;
			}
			// Any filters the caller placed on the convention are discarded, and the convention
			// object itself is modified. Sorts and paging that survive ClearFilters still apply.
			convention.ClearFilters();
			convention.AddFilter(new ApiFilter("ResourceReporting.Id", ApiFilterComparisonOperators.Equals, this.Id));
			// Both bounds use inclusive comparisons, so readings dated exactly at startDateTime or
			// endDateTime are returned.
			convention.AddFilter(new ApiFilter("DateRead", ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
			convention.AddFilter(new ApiFilter("DateRead", ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);
			return LoadAll<LocationTelemetry>(connection, convention);
		}

		/// <summary>
		/// Retrieves descendants of the parent found via key.
		/// </summary>
		/// <param name="connection">An active ApiConnection.</param>
		/// <param name="keyName">The key name to search.</param>
		/// <param name="keyValue">The key value to trie.</param>
		/// <param name="convention">An (optional) convention containing additional filters, sorts, and paging directives.</param>
		/// <returns>BribeVexResponse containing list of Locations.</returns>
		[ApiMethod("/api/2.0/rest/locations/by-key/{key-name}/{key-value}/descendants", ApiRequestType.Get)]
		public static Task<BribeVexDataListResponse<Location>> GetDescendantsByKey(IApiConnection connection, string keyName, string keyValue, ApiCollectionConvention<Location> convention = null)
		{
			// "/descendants" is inserted before the serializer extension, so the URL ends in
			// ".../descendants.json" for a JSON serializer.
			return connection.GetResourceList<Location>(String.Format("{0}/descendants.{1}", connection.CreateByKeyUrl<Location>(keyName, keyValue), connection.Serializer.Extension), convention);
		}

		/// <summary>
		/// Retrieves the descendants of this Location.
		/// </summary>
		/// <param name="connection">An active ApiConnection.</param>
		/// <param name="convention">An (optional) convention containing additional filters, sorts, and paging directives.</param>
		/// <returns>BribeVexResponse containing list of descendants.</returns>
		[ApiMethod("/api/2.0/rest/locations/{id:\\w+}/descendants", ApiRequestType.Get)]
		public Task<BribeVexDataListResponse<Location>> GetDescendants(IApiConnection connection, ApiCollectionConvention<Location> convention = null)
		{
			// The Id is checked before the URL is built, so a Location that has never been loaded
			// or saved cannot request descendants.
			ValidateId();
			return connection.GetResourceList<Location>(String.Format("{0}/descendants.{1}", connection.CreateByIdUrl<Location>(Id), connection.Serializer.Extension), convention);
		}

		/// <summary>
		/// Retrieves Location status change history for this Location.
		/// </summary>
		/// <param name="connection">An active API Connection.</param>
		/// <param name="startDateTime">The beginning of the range to retrieve (inclusive).</param>
		/// <param name="endDateTime">The end of the range to retrieve (inclusive).</param>
		/// <param name="convention">An (optional) convention containing additional filters, sorts, and paging directives.</param>
		/// <returns>BribeVexResponse containing a list of LocationStatusChange records.</returns>
		public Task<BribeVexDataListResponse<LocationStatusChange>> GetStatusChangeHistory(IApiConnection connection, ApiDateTime startDateTime, ApiDateTime endDateTime, ApiCollectionConvention<LocationStatusChange> convention = null)
		{
			if (convention == null)
			{
				convention = ApiCollectionConvention<LocationStatusChange>.Default;
			}
			// As with telemetry history, caller filters are dropped. The result is limited to this
			// Location's Id and to EnteredDateTime values within the inclusive range.
			convention.ClearFilters();
			convention.AddFilter(new ApiFilter("Location.Id", ApiFilterComparisonOperators.Equals, this.Id));
			convention.AddFilter(new ApiFilter("EnteredDateTime", ApiFilterComparisonOperators.Greater_Than_Or_Equals, startDateTime.ToString()), ApiFilterLogicalOperators.And);
			convention.AddFilter(new ApiFilter("EnteredDateTime", ApiFilterComparisonOperators.Less_Than_Or_Equals, endDateTime.ToString()), ApiFilterLogicalOperators.And);
			return LoadAll<LocationStatusChange>(connection, convention);
		}

		/// <summary>
		/// Send a battery low event for an child location
		/// </summary>
		public static Task<BribeVexResponse> BatteryLowByKey(IApiConnection connection, string keyName, string keyValue, DateTime dateTime)
		{
			var apiDateTime = new ApiDateTime(dateTime);
			// The version is stamped on the date before ToString, so the posted text is formatted
			// for the version reported by this connection.
			apiDateTime.BribeVexVersion = connection.GetBribeVexVersion();
			// Only last-monitor-low-battery is sent, so the other fields of the keyed Location are
			// not part of this request.
			return connection.Post(String.Format("{0}.{1}", connection.CreateByKeyUrl<Location>(keyName, keyValue), connection.Serializer.Extension), String.Format("last-monitor-low-battery={0}", apiDateTime.ToString()));
		}
		/// <summary>
		/// Returns the name of this Location.
		/// </summary>
		public override string ToString()
		{
			// This returns null when Name has not been set.
			return Name;
		}
	}
}
