using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// This is the model for a telemetry range that you can retrieve using the REST API.
    /// </summary>
    [Serializable]
    [ElementType("telemetry-range")]
    public class TelemetryRange : Resource, IUpdatable
    {
        /// <summary>
        /// These lists are filled only through Add(connection, ...) and are sent only on create.
        /// Both constructors start them empty, never null.
        /// </summary>
        private List<Entity> assignedEntities;
        private List<EntityType> assignedEntityTypes;
        private List<Location> assignedLocations;

        /// <summary>
        /// The maximum optimal value of the reading in the preferred units (see preferred_unit_id).
        /// </summary>
        [RequiredField, FieldName("max-optimal")]
        public decimal MaxOptimal { get; set; }

        /// <summary>
        /// The minimum optimal value of the reading in the preferred units (see preferred_unit_id).
        /// </summary>
        [RequiredField, FieldName("min-optimal")]
        public decimal MinOptimal { get; set; }

        /// <summary>
        /// The name of the range.
        /// </summary>
        [RequiredField, FieldName("name")]
        public string Name { get; set; }

        /// <summary>
        /// This determines the unit that the readings will be converted to before being recorded.
        /// </summary>
        [RequiredField, FieldName("preferred-telemetry-unit")]
        public TelemetryUnit PreferredTelemetryUnit { get; set; }

        /// <summary>
        /// An optional description for the configuration.
        /// </summary>
        [FieldName("description"), Multiline]
        public string Description { get; set; }

        /// <summary>
        /// The maximum tolerance of the reading in the preferred units (see preferred_unit_id).
        /// </summary>
        [FieldName("max-tolerance"), Obsolete("This has been removed in 4.7.")]
        public decimal? MaxTolerance { get; set; }

        /// <summary>
        /// The minimum tolerance of the reading in the preferred units (see preferred_unit_id).
        /// </summary>
        [FieldName("min-tolerance"), Obsolete("This has been removed in 4.7.")]
        public decimal? MinTolerance { get; set; }

        /// <summary>
        /// The seconds until which the reading must remain out of optimal before it goes into error (if allowed).
        /// </summary>
        [FieldName("seconds-until-out-of-compliance-error")]
        public long? SecondsUntilOutOfToleranceError { get; set; }

        /// <summary>
        /// The type of reading to use (Humidity, Pressure, Temperature).
        /// </summary>
        [FieldName("telemetry-type")]
        public TelemetryType TelemetryType { get; protected set; }

        /// <summary>
        /// How far, in the preferred units, the range will extend from optimal before it goes out of tolerance (e.g. 2 degrees above the max_optimal to be considered out of tolerance). If not specified, then 2 degrees for temperature, 5% for humidity, and 0.1 inwg for pressure.
        /// </summary>
        [FieldName("tolerance-range")]
        public decimal? ToleranceRange { get; set; }

        /// <summary>
        /// Constructs a blank telemetry range object.
        /// </summary>
        public TelemetryRange()
        {
            assignedEntities = new List<Entity>();
            assignedEntityTypes = new List<EntityType>();
            assignedLocations = new List<Location>();
        }

        /// <summary>
        /// Constructs a telemetry range object with various properties specified.
        /// </summary>
        /// <param name="maxOptimal">The maximum optimal value of the reading in the preferred units (see preferred_unit_id).</param>
        /// <param name="minOptimal">The minimum optimal value of the reading in the preferred units (see preferred_unit_id).</param>
        /// <param name="name">The name of the range.</param>
        /// <param name="preferredTelemetryUnit">This determines the unit that the readings will be converted to before being recorded.</param>
        public TelemetryRange(decimal maxOptimal, decimal minOptimal, string name, TelemetryUnit preferredTelemetryUnit)
        {
            MaxOptimal = maxOptimal;
            MinOptimal = minOptimal;
            Name = name;
            PreferredTelemetryUnit = preferredTelemetryUnit;

            assignedEntities = new List<Entity>();
            assignedEntityTypes = new List<EntityType>();
            assignedLocations = new List<Location>();
        }

        #region IUpdatable members
        string IUpdatable.VariableString() { return VariableString(); }

        string IUpdatable.VariableString(params string[] fields) { return VariableString(fields); }
        #endregion

        internal string VariableString()
        {
            StringBuilder sb = new StringBuilder();

            // The only body in these models that begins without "&". Decimals use ToString() with
            // the current culture, so a comma decimal separator can show up in the value.
            sb.AppendFormat("max-optimal={0}", MaxOptimal.ToString());
            sb.AppendFormat("&min-optimal={0}", MinOptimal.ToString());
            sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            // Unlike other id fields, the unit id is escaped. PreferredTelemetryUnit must be
            // non-null.
            sb.AppendFormat("&preferred-telemetry-unit={0}", System.Uri.EscapeDataString(PreferredTelemetryUnit.Id));
            // The list's ToApiAddString result is wrapped in another "&assigned-entities=" key, so
            // the key name shows up twice in the body.
            if (assignedEntities.Count > 0) { sb.AppendFormat("&assigned-entities={0}", assignedEntities.ToApiAddString("assigned-entities")); }
            if (assignedEntityTypes.Count > 0) { sb.AppendFormat("&assigned-entity-types={0}", assignedEntityTypes.ToApiAddString("assigned-entity-types")); }
            if (assignedLocations.Count > 0) { sb.AppendFormat("&assigned-locations={0}", assignedLocations.ToApiAddString("assigned-locations")); }
            if (!string.IsNullOrEmpty(Description)) { sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description)); }
            // Obsolete tolerances are still sent whenever they have a value.
            if (MaxTolerance != null) { sb.AppendFormat("&max-tolerance={0}", MaxTolerance.Value.ToString()); }
            if (MinTolerance != null) { sb.AppendFormat("&min-tolerance={0}", MinTolerance.Value.ToString()); }
            if (ToleranceRange != null) { sb.AppendFormat("&tolerance-range={0}", ToleranceRange.Value.ToString()); }
            if (SecondsUntilOutOfToleranceError != null) { sb.AppendFormat("&seconds-until-out-of-compliance-error={0}", SecondsUntilOutOfToleranceError.Value.ToString()); }

            return sb.ToString();
        }

        /// <summary>
        /// Writes only the named fields, with "&amp;" in front of each. Null nullable values give
        /// empty values, and a null Name or Description throws.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string field in fields)
            {
                if (field == "MaxOptimal") { sb.AppendFormat("&max-optimal={0}", MaxOptimal.ToString()); }
                else if (field == "MinOptimal") { sb.AppendFormat("&min-optimal={0}", MinOptimal.ToString()); }
                else if (field == "Name") { sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name)); }
                else if (field == "PreferredTelemetryUnit") { sb.AppendFormat("&preferred-telemetry-unit={0}", System.Uri.EscapeDataString(PreferredTelemetryUnit.Id)); }
                else if (field == "Description") { sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description)); }
                else if (field == "MaxTolerance") { sb.AppendFormat("&max-tolerance={0}", MaxTolerance.ToString()); }
                else if (field == "MinTolerance") { sb.AppendFormat("&min-tolerance={0}", MinTolerance.ToString()); }
                else if (field == "ToleranceRange") { sb.AppendFormat("&tolerance-range={0}", ToleranceRange.ToString()); }
                else if (field == "SecondsUntilOutOfToleranceError") { sb.AppendFormat("&seconds-until-out-of-compliance-error={0}", SecondsUntilOutOfToleranceError.ToString()); }
            }

            return sb.ToString();
        }

        internal static string Path { get { return "telemetry/telemetry-ranges"; } }

        #region API operations
        #region instance
        /// <summary>
        /// Adds this telemetry range to the API and recieves an ID for all future operations.
        /// </summary>
        /// <param name="connection">The current connection to the API.</param>
        /// <param name="assignedEntities">An optional set of assigned entities for this range.</param>
        /// <param name="assignedEntityTypes">An optional set of assigned entity types for this range.</param>
        /// <param name="assignedLocations">An optional set of assigned locations for this range.</param>
        /// <returns>The result of the request.</returns>
        [ApiMethod("/api/2.0/rest/telemetry/telemetry-ranges", ApiRequestType.Post)]
        public Task<BribeVexResponse> Add(IApiConnection connection, List<Entity> assignedEntities, List<EntityType> assignedEntityTypes, List<Location> assignedLocations)
        {
            // A null argument leaves the current list in place; a non-null one replaces it by
            // reference, not by copy.
            if (assignedEntities != null) { this.assignedEntities = assignedEntities; }
            if (assignedEntityTypes != null) { this.assignedEntityTypes = assignedEntityTypes; }
            if (assignedLocations != null) { this.assignedLocations = assignedLocations; }

            // Required fields are checked before the create request is sent.
            ValidateFields(connection);

            // Calls the base Add, which is expected to use the VariableString built above,
            // assigned lists included.
            return Add(connection);
        }
        #endregion
        #endregion

        /// <summary>
        /// Gets the simple string representation of this resource.
        /// </summary>
        /// <returns>The string representation of this resource.</returns>
        public override string ToString() { return Name; }
    }
}
