
namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A telemetry reading unit.
    /// </summary>
    [ElementType("telemetry-unit")]
    [System.Serializable]
    public class TelemetryUnit : Resource
    {
        /// <summary>
        /// The unit name.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Determines if the unit is a storage unit for the type.
        /// </summary>
        [FieldName("stored-unit")]
        public bool StoredUnit { get; protected set; }

        /// <summary>
        /// The associated telemetry type.
        /// </summary>
        [FieldName("telemetry-type")]
        public TelemetryType TelemetryType { get; protected set; }

        /// <summary>
        /// The unit of measurement.
        /// </summary>
        [FieldName("unit")]
        public string Unit { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryUnit"/> class.
        /// </summary>
        protected TelemetryUnit() { }

        /// <summary>
        /// Gets the URL path used for the API calls of interest.
        /// </summary>
        /// <value>The path.</value>
        internal static string Path
        {
            get
            {
                return "telemetry/units";
            }
        }

        #region public static properties

        /// <summary>
        /// Returns the degrees Celsius unit.
        /// </summary>
        /// <value>The degrees Celsius.</value>
        public static TelemetryUnit DegreesCelsius
        {
            get
            {
                // The type comes from the resource factory because TelemetryType's constructor is
                // protected. Only its Id is filled in, so it serves as a reference.
                TelemetryType type = (TelemetryType)ResourceFactory.Instance.GetInstance("telemetry-type");
                type.Id = "Bxc";
                // A new instance is built on every access, so no state is shared between callers.
                return new TelemetryUnit { Id = "Bxc", Name = "degrees Celsius", TelemetryType = type };
            }
        }

        /// <summary>
        /// Returns the degrees Fahrenheit unit.
        /// </summary>
        /// <value>The degrees Fahrenheit.</value>
        public static TelemetryUnit DegreesFahrenheit
        {
            get
            {
                TelemetryType type = (TelemetryType)ResourceFactory.Instance.GetInstance("telemetry-type");
                // Fahrenheit shares the same type Id as Celsius because both units measure
                // temperature.
                type.Id = "Bxc";
                return new TelemetryUnit { Id = "Bxd", Name = "degrees Fahrenheit", TelemetryType = type };
            }
        }

        /// <summary>
        /// Returns the percentage humidity unit.
        /// </summary>
        /// <value>The percentage humidity.</value>
        public static TelemetryUnit PercentHumidity
        {
            get
            {
                TelemetryType type = (TelemetryType)ResourceFactory.Instance.GetInstance("telemetry-type");
                type.Id = "Bxd";
                return new TelemetryUnit { Id = "Bxf", Name = "percent", TelemetryType = type };
            }
        }

        /// <summary>
        /// Returns the Air Quality unit.
        /// </summary>
        /// <value>The percentage CO2.</value>
        public static TelemetryUnit PercentCO2
        {
            get
            {
                TelemetryType type = (TelemetryType)ResourceFactory.Instance.GetInstance("telemetry-type");
                // Only the type Id is set on this reference; the type's Name and StoredUnit stay
                // unset.
                type.Id = "Bxf";
                return new TelemetryUnit { Id = "Bxg", Name = "percent", TelemetryType = type };
            }
        }

        /// <summary>
        /// Returns the Pascals unit.
        /// </summary>
        /// <value>The Pascals.</value>
        public static TelemetryUnit Pascals
        {
            get
            {
                // Pascals and Psi both refer to the same type Id as two units of one measurement.
                TelemetryType type = (TelemetryType)ResourceFactory.Instance.GetInstance("telemetry-type");
                type.Id = "Bxg";
                return new TelemetryUnit { Id = "Bxh", Name = "Pascals", TelemetryType = type };
            }
        }

        /// <summary>
        /// Returns the PSI unit.
        /// </summary>
        /// <value>The PSI.</value>
        public static TelemetryUnit Psi
        {
            get
            {
                TelemetryType type = (TelemetryType)ResourceFactory.Instance.GetInstance("telemetry-type");
                // This uses the same type Id as Pascals, so both units attach to the same
                // telemetry type.
                type.Id = "Bxg";
                return new TelemetryUnit { Id = "Bxj", Name = "psi", TelemetryType = type };
            }
        }

        #endregion

        /// <summary>
        /// Returns the <see cref="TelemetryUnit"/> just as a string.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the <see cref="TelemetryUnit"/>.</returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
