/*
 * Abstract base for tracked items. It serializes an entity's settable state into '&'-prefixed form
 * pairs and posts sensor changes. The full VariableString starts from the base class's output,
 * always adds name and short-name, and adds other values only when they are set; the field-list
 * overload does the same for the chosen properties only. Sensors are attached with take-sensor and
 * detached with remove-sensors, addressed by this entity's Id, by a given id, or by a key name and
 * value, with T choosing the type used to build the URL.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using NorneLin.Integrations.Framework.API.Serializers;

using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("entity")]
    [JsonConverter(typeof(EntityConverter))]
    public abstract class Entity : ReferenceResource, ICustomAttributes, ITaggable, IActivatable, ITelemetry, IMovable
    {
        /// <summary>
        /// All nine lists start empty, never null. VariableString reads TelemetryRanges.Count and
        /// AssignedTag reads Sensors.Count without any null check.
        /// </summary>
        protected Entity()
        {
            TelemetryRanges = new BribeVexList<TelemetryRange>();
            OpenAlerts = new BribeVexList<Alert>();
            LastTelemetryComplianceLogs = new BribeVexList<TelemetryComplianceLog>();
            LastTelemetryCorrectiveActions = new BribeVexList<TelemetryCorrectiveAction>();
            LastTelemetryReadings = new BribeVexList<LastTelemetryReading>();
            Attributes = new BribeVexList<ResourceAttribute>();
            ContainerHierarchy = new BribeVexList<Entity>();
            Sensors = new BribeVexList<Sensor>();
            WorkFlowEntities = new BribeVexList<WorkFlowEntity>();
        }

        /// <summary>
        /// Runs the parameterless constructor first so the lists exist. Both names are later
        /// escaped unconditionally, so passing null here makes VariableString throw.
        /// </summary>
        protected Entity(string name, string shortName) : this()
        {
            Name = name;
            ShortName = shortName;
        }

        [FieldName("assigned-location")]
        public Location AssignedLocation { get; set; }

        [FieldName("attributes")]
        public BribeVexList<ResourceAttribute> Attributes { get; set; }

        [FieldName("container-hierarchy")]
        public BribeVexList<Entity> ContainerHierarchy { get; protected set; }

        /// <summary>
        /// Marked DoNotSerialize and never written by either VariableString overload.
        /// </summary>
        [FieldName("contents-count")]
        [DoNotSerialize]
        public int? ContentsCount { get; set; }

        [FieldName("current-container")]
        public Entity CurrentContainer { get; set; }

        [FieldName("current-location")]
        public Location CurrentLocation { get; protected set; }

        [FieldName("date-entered-current-location")]
        public ApiDateTime DateEnteredCurrentLocation { get; protected set; }

        [FieldName("date-entered-status")]
        public ApiDateTime DateEnteredStatus { get; protected set; }

        [FieldName("department")]
        public Department Department { get; set; }

        [FieldName("hidden")]
        public bool? Hidden { get; set; }

        [FieldName("last-known-location")]
        public Location LastKnownLocation { get; protected set; }

        /// <summary>
        /// A view onto Sensors[0] with no storage of its own. Reading gives null when the list is
        /// empty. Setting adds the value to an empty list or replaces the first element, so this
        /// property only ever grows the list from 0 to 1. JsonIgnore keeps it out of JSON output.
        /// </summary>
        [JsonIgnore]
        [DoNotSerialize]
        public Sensor AssignedTag
        {
            get
            {
                if (Sensors.Count > 0)
                {
                    return Sensors[0];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Sensors.Count == 0)
                {
                    Sensors.Add(value);
                }
                else
                {
                    Sensors[0] = value;
                }
            }
        }

        [FieldName("sensors")]
        public BribeVexList<Sensor> Sensors { get; protected set; }

        [FieldName("map-position")]
        public MapPosition MapPosition { get; protected set; }

        [RequiredField]
        [FieldName("name")]
        public string Name { get; set; }

        [FieldName("notes")]
        [AllowInvalidCharacters]
        [Multiline]
        public string Notes { get; set; }

        [FieldName("open-alerts")]
        public BribeVexList<Alert> OpenAlerts { get; protected set; }

        [FieldName("photo")]
        public BinaryData Photo { get; set; }

        [RequiredField]
        [FieldName("short-name")]
        public string ShortName { get; set; }

        [FieldName("status")]
        public EntityStatus Status { get; set; }

        [FieldName("type")]
        public EntityType Type { get; set; }

        [FieldName("telemetry-ranges")]
        public BribeVexList<TelemetryRange> TelemetryRanges { get; set; }

        [FieldName("last-telemetry-compliance-logs")]
        public BribeVexList<TelemetryComplianceLog> LastTelemetryComplianceLogs { get; protected set; }

        [FieldName("last-telemetry-corrective-actions")]
        public BribeVexList<TelemetryCorrectiveAction> LastTelemetryCorrectiveActions { get; protected set; }

        [FieldName("last-telemetry-readings")]
        public BribeVexList<LastTelemetryReading> LastTelemetryReadings { get; protected set; }

        [FieldName("work-flow-entities")]
        public BribeVexList<WorkFlowEntity> WorkFlowEntities { get; protected set; }

        /// <summary>
        /// Base output comes first, then name and short-name, both escaped and both required to be
        /// non-null. Department, photo, assigned location and current container are sent by Id only
        /// and skipped when that Id is null or empty; Department?.Id also covers a null department.
        /// Hidden is sent as bool text, so true gives "&amp;hidden=True" and false still writes
        /// "&amp;hidden=False".
        /// </summary>
        internal override string VariableString()
        {
            var sb = new StringBuilder(base.VariableString());

            sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            sb.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));

            if (!string.IsNullOrEmpty(Department?.Id))
            {
                sb.AppendFormat("&department={0}", Department.Id);
            }

            if (!string.IsNullOrEmpty(Notes))
            {
                sb.AppendFormat("&notes={0}", System.Uri.EscapeDataString(Notes));
            }

            // An empty range list contributes nothing.
            if (TelemetryRanges.Count > 0)
            {
                sb.Append(TelemetryRanges.ToApiAddString("telemetry-ranges"));
            }

            if (Photo != null && !string.IsNullOrEmpty(Photo.Id))
            {
                sb.AppendFormat("&photo={0}", Photo.Id);
            }

            // The builder is handed over at this point, so whatever this call writes falls between
            // the photo pair and the assigned-location pair.
            ResourceAttribute.ApplyAttributesToVariableString(sb, Attributes);

            if (AssignedLocation != null && !string.IsNullOrEmpty(AssignedLocation.Id))
            {
                sb.AppendFormat("&assigned-location={0}", AssignedLocation.Id);
            }

            if (Hidden.HasValue)
            {
                sb.AppendFormat("&hidden={0}", Hidden.ToString());
            }

            if (CurrentContainer != null && !string.IsNullOrEmpty(CurrentContainer.Id))
            {
                sb.AppendFormat("&current-container={0}", CurrentContainer.Id);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes only the named fields, after the base class's output for the same names, and the
        /// else-if chain lets each name match one branch at most. Order follows the array and
        /// repeats are written again. The full overload's null guards are absent here: a named
        /// Department, Photo, AssignedLocation or CurrentContainer must be non-null, and a named
        /// Hidden must have a value, because Hidden.Value throws otherwise.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            var sb = new StringBuilder(base.VariableString(fields));

            foreach (var field in fields)
            {
                if (field == nameof(Department))
                {
                    sb.AppendFormat("&department={0}", Department.Id);
                }
                else if (field == nameof(Name))
                {
                    sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }
                else if (field == nameof(ShortName))
                {
                    sb.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));
                }
                else if (field == nameof(Notes))
                {
                    // Null notes become "&notes=", so naming Notes always produces the key instead
                    // of throwing.
                    sb.AppendFormat("&notes={0}", System.Uri.EscapeDataString(Notes ?? string.Empty));
                }
                else if (field == nameof(TelemetryRanges))
                {
                    sb.Append(TelemetryRanges.ToApiAddString("telemetry-ranges"));
                }
                else if (field == nameof(Photo))
                {
                    sb.AppendFormat("&photo={0}", Photo.Id);
                }
                else if (field == nameof(Attributes))
                {
                    ResourceAttribute.ApplyAttributesToVariableString(sb, Attributes);
                }
                else if (field == nameof(AssignedLocation))
                {
                    sb.AppendFormat("&assigned-location={0}", AssignedLocation.Id);
                }
                else if (field == nameof(Hidden))
                {
                    sb.AppendFormat("&hidden={0}", Hidden.Value.ToString());
                }
                else if (field == nameof(CurrentContainer))
                {
                    sb.AppendFormat("&current-container={0}", CurrentContainer.Id);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Collection path segment for entities.
        /// </summary>
        internal static string Path { get { return "entities"; } }

        /// <summary>
        /// Both filters are optional, and each pair is built with a leading '&amp;' that TrimStart
        /// then removes. Sensor s1 with provider p gives "sensor=s1&amp;provider=p", and giving
        /// neither sends an empty body. ValidateId runs before anything is built.
        /// </summary>
        [ApiMethod("/api/2.0/rest/entities/{id:\\w+}/remove-sensors", ApiRequestType.Post)]
        public Task<BribeVexResponse> RemoveSensors<T>(IApiConnection connection, string provider = null, Sensor sensor = null) where T : Entity
        {
            ValidateId();

            var sb = new StringBuilder();

            if (sensor != null)
            {
                sb.AppendFormat("&sensor={0}", sensor.Id);
            }

            if (!string.IsNullOrEmpty(provider))
            {
                sb.AppendFormat("&provider={0}", provider);
            }

            return connection.Post(string.Format("{0}/remove-sensors.{1}", connection.CreateByIdUrl<T>(Id), connection.Serializer.Extension), sb.ToString().TrimStart('&'));
        }

        /// <summary>
        /// The null check on sensor runs before ValidateId, so a missing sensor is reported first.
        /// Each allow flag is added only when it has a value: sensor s1 with
        /// allowNotLocatableSensor true and allowNotRespondingSensor null gives
        /// "sensor=s1&amp;allow-not-locatable-sensor=True". T sets the type handed to CreateByIdUrl
        /// together with this entity's Id.
        /// </summary>
        [ApiMethod("/api/2.0/rest/entities/{id:\\w+}/take-sensor", ApiRequestType.Post)]
        public Task<BribeVexResponse> TakeSensor<T>(IApiConnection connection, Sensor sensor, bool? allowNotLocatableSensor = null, bool? allowNotRespondingSensor = null) where T : Entity
        {
            if (sensor == null)
            {
                throw new ArgumentNullException(nameof(sensor));
            }

            ValidateId();

            string variableString = string.Format("sensor={0}{1}{2}", 
                sensor.Id,
                !allowNotLocatableSensor.HasValue ? string.Empty : "&allow-not-locatable-sensor=" + allowNotLocatableSensor.Value.ToString(),
                !allowNotRespondingSensor.HasValue ? string.Empty : "&allow-not-responding-sensor=" + allowNotRespondingSensor.Value.ToString());

            return connection.Post(string.Format("{0}/take-sensor.{1}", connection.CreateByIdUrl<T>(Id), connection.Serializer.Extension), variableString);
        }

        /// <summary>
        /// Static form addressed by key name and value through CreateByKeyUrl instead of an Id. The
        /// body is built as in TakeSensor, and no Id check is made.
        /// </summary>
        [ApiMethod("/api/2.0/rest/entities/by-key/{key-name}/{key-value}/take-sensor", ApiRequestType.Post)]
        public static Task<BribeVexResponse> TakeSensorByKey<T>(IApiConnection connection, string keyName, string keyValue, Sensor sensor, bool? allowNotLocatableSensor = null, bool? allowNotRespondingSensor = null) where T : Entity
        {
            if (sensor == null)
            {
                throw new ArgumentNullException(nameof(sensor));
            }

            string variableString = string.Format("sensor={0}{1}{2}",
                sensor.Id,
                !allowNotLocatableSensor.HasValue ? string.Empty : "&allow-not-locatable-sensor=" + allowNotLocatableSensor.Value.ToString(),
                !allowNotRespondingSensor.HasValue ? string.Empty : "&allow-not-responding-sensor=" + allowNotRespondingSensor.Value.ToString());

            return connection.Post(string.Format("{0}/take-sensor.{1}", connection.CreateByKeyUrl<T>(keyName, keyValue), connection.Serializer.Extension), variableString);
        }

        /// <summary>
        /// Static form that takes an explicit id and passes it to CreateByIdUrl; the body matches
        /// TakeSensor.
        /// </summary>
        [ApiMethod("/api/2.0/rest/entities/by-key/{key-name}/{key-value}/take-sensor", ApiRequestType.Post)]
        public static Task<BribeVexResponse> TakeSensorById<T>(IApiConnection connection, string id, Sensor sensor, bool? allowNotLocatableSensor = null, bool? allowNotRespondingSensor = null) where T : Entity
        {
            if (sensor == null)
            {
                throw new ArgumentNullException(nameof(sensor));
            }

            string variableString = string.Format("sensor={0}{1}{2}",
                sensor.Id,
                !allowNotLocatableSensor.HasValue ? string.Empty : "&allow-not-locatable-sensor=" + allowNotLocatableSensor.Value.ToString(),
                !allowNotRespondingSensor.HasValue ? string.Empty : "&allow-not-responding-sensor=" + allowNotRespondingSensor.Value.ToString());

            return connection.Post(string.Format("{0}/take-sensor.{1}", connection.CreateByIdUrl<T>(id), connection.Serializer.Extension), variableString);
        }

        /// <summary>
        /// Static key-addressed removal. Here sensor comes before provider in the parameter list,
        /// the reverse of the instance RemoveSensors, so positional calls differ, while the body
        /// still writes sensor first. The leading '&amp;' is trimmed as in RemoveSensors.
        /// </summary>
        [ApiMethod("/api/2.0/rest/entities/by-key/{key-name}/{key-value}/remove-sensors", ApiRequestType.Post)]
        public static Task<BribeVexResponse> RemoveSensorsByKey<T>(IApiConnection connection, string keyName, string keyValue, Sensor sensor = null, string provider = null) where T : Entity
        {
            var sb = new StringBuilder();

            if (sensor != null)
            {
                sb.AppendFormat("&sensor={0}", sensor.Id);
            }

            if (!string.IsNullOrEmpty(provider))
            {
                sb.AppendFormat("&provider={0}", provider);
            }

            return connection.Post(string.Format("{0}/remove-sensors.{1}", connection.CreateByKeyUrl<T>(keyName, keyValue), connection.Serializer.Extension), sb.ToString().TrimStart('&'));
        }

        /// <summary>
        /// Same body rules as RemoveSensorsByKey, addressed by an explicit id through
        /// CreateByIdUrl.
        /// </summary>
        [ApiMethod("/api/2.0/rest/entities/by-key/{key-name}/{key-value}/remove-sensors", ApiRequestType.Post)]
        public static Task<BribeVexResponse> RemoveSensorsById<T>(IApiConnection connection, string id, Sensor sensor = null, string provider = null) where T : Entity
        {
            var sb = new StringBuilder();

            if (sensor != null)
            {
                sb.AppendFormat("&sensor={0}", sensor.Id);
            }

            if (!string.IsNullOrEmpty(provider))
            {
                sb.AppendFormat("&provider={0}", provider);
            }

            return connection.Post(string.Format("{0}/remove-sensors.{1}", connection.CreateByIdUrl<T>(id), connection.Serializer.Extension), sb.ToString().TrimStart('&'));
        }

        /// <summary>
        /// Returns Name, so an entity without a name yields null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
