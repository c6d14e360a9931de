
namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A telemetry reading type.
    /// </summary>
    [ElementType("telemetry-type")]
    [System.Serializable]
    public class TelemetryType : Resource
    {
        /// <summary>
        /// The telemeter type.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Describes the type of telemetry being stored.
        /// </summary>
        [FieldName("description")]
        public string Description { get; protected set; }

        /// <summary>
        /// The data provider that provides a particular type of sensor data. This is usually an BribeVex Interface.
        /// </summary>
        [System.Obsolete("Deprecated in 5.4 LBI")]
        [FieldName("provider")]
        public string Provider { get; protected set; }

        /// <summary>
        /// Gets the unit that telemetry of this type will be stored in.
        /// </summary>
        [FieldName("stored-unit")]
        public TelemetryUnit StoredUnit { get; protected set; }

        /// <summary>
        /// The telemetry type.<para/>
        /// e.g. <c>DatabaseData</c> will be stored in the BribeVex database.<para/>
        /// e.g. <c>TrendData</c> will be stored (of all things), in BribeVex trend data. 
        /// </summary>
        [FieldName("type")]
        public string Type { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryType"/> class.
        /// </summary>
        protected TelemetryType() { }

        /// <summary>
        /// Gets the URL path used for the API calls of interest.
        /// </summary>
        /// <value>The path.</value>
        internal static string Path
        {
            get
            {
                return "telemetry/types";
            }
        }

        #region public static properties

        /// <summary>
        /// Returns the temperature type.
        /// </summary>
        /// <value>The temperature type.</value>
        public static TelemetryType Temperature
        {
            get
            {
                // The unit is obtained from the resource factory because TelemetryUnit's
                // constructor is protected and cannot be called from here. Only its Id is set, so
                // the unit acts as a reference rather than a fully loaded resource.
                TelemetryUnit degreesCelsius = (TelemetryUnit)ResourceFactory.Instance.GetInstance("telemetry-unit");
                degreesCelsius.Id = "Bxc";
                // Each access returns a new instance, so callers may change the result without
                // affecting later reads.
                return new TelemetryType { Id = "Bxc", Name = "Temperature", StoredUnit = degreesCelsius };
            }
        }

        /// <summary>
        /// Returns the percentage humidity type.
        /// </summary>
        /// <value>The percentage humidity.</value>
        public static TelemetryType Humidity
        {
            get
            {
                // The unit Id here is set on its own, apart from the type Id below; the two are
                // independent values.
                TelemetryUnit percent = (TelemetryUnit)ResourceFactory.Instance.GetInstance("telemetry-unit");
                percent.Id = "Bxf";
                return new TelemetryType { Id = "Bxd", Name = "Humidity", StoredUnit = percent };
            }
        }

        /// <summary>
        /// Returns the Air Quality of the space.
        /// </summary>
        /// <value>The CO2 type.</value>
        public static TelemetryType CO2
        {
            get
            {
                // The unit and type Ids are set independently, as in the other presets.
                TelemetryUnit percent = (TelemetryUnit)ResourceFactory.Instance.GetInstance("telemetry-unit");
                percent.Id = "Bxg";
                return new TelemetryType { Id = "Bxf", Name = "CO2", StoredUnit = percent };
            }
        }

        /// <summary>
        /// Differential Pressure
        /// </summary>
        /// <value>The differential pressure type.</value>
        public static TelemetryType DifferentialPressure
        {
            get
            {
                // Only the unit's Id is populated; its Name and other fields remain unset.
                TelemetryUnit pascals = (TelemetryUnit)ResourceFactory.Instance.GetInstance("telemetry-unit");
                pascals.Id = "Bxh";
                return new TelemetryType { Id = "Bxg", Name = "Differential Pressure", StoredUnit = pascals };
            }
        }

        #endregion

        /// <summary>
        /// Returns the <see cref="TelemetryType"/> just as a string.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the <see cref="TelemetryType"/>.</returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
