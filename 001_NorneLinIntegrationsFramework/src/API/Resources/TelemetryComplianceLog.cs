using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// This is the model for a telemetry compliance log that you can retrieve using the REST API.
    /// </summary>
    [Serializable]
    [ElementType("telemetry-compliance-log")]
    public class TelemetryComplianceLog : Resource, IUpdatable
    {
        /// <summary>
        /// This field is set only through the constructor and is sent with every create. The blank
        /// constructor leaves it false.
        /// </summary>
        private readonly bool ignoreFailures;

        /// <summary>
        /// The entity that was being measured.
        /// </summary>
        [FieldName("entity")]
        public Entity Entity { get; set; }

        /// <summary>
        /// The location where the telemetry was being measured.
        /// </summary>
        [FieldName("location")]
        public Location Location { get; set; }

        /// <summary>
        /// Returns the date when the record was transcribed on the server.
        /// </summary>
        [FieldName("recorded")]
        public ApiDateTime Recorded { get; protected set; }

        /// <summary>
        /// The staff member that recorded the log on the server.
        /// </summary>
        [FieldName("recorded-by")]
        public Staff RecordedBy { get; protected set; }

        /// <summary>
        /// The status value of the telemetry read.
        /// </summary>
        [FieldName("telemetry-status")]
        public TelemetryStatus TelemetryStatus { get; protected set; }

        /// <summary>
        /// The type of the telemetry that is being recorded.
        /// </summary>
        [FieldName("telemetry-type"), RequiredField]
        public TelemetryType TelemetryType { get; set; }

        /// <summary>
        /// The value of the telemetry read.
        /// </summary>
        [FieldName("telemetry-value")]
        public decimal TelemetryValue { get; protected set; }

        /// <summary>
        /// Constructs a blank telemetry compliance log object.
        /// </summary>
        public TelemetryComplianceLog() { }

        /// <summary>
        /// Constructs a telemetry compliance log object with various properties specified.
        /// </summary>
        /// <param name="ignoreFailures">Set to false to throw an exception is creating the log fails (missing data).</param>
        /// <param name="telemetryType">The type of telemetry that is being recorded.</param>
        public TelemetryComplianceLog(bool ignoreFailures, TelemetryType telemetryType)
        {
            this.ignoreFailures = ignoreFailures;
            TelemetryType = telemetryType;
        }

        #region IUpdatable members
        string IUpdatable.VariableString() { return VariableString(); }

        string IUpdatable.VariableString(params string[] fields) { return VariableString(fields); }
        #endregion

        internal string VariableString()
        {
            StringBuilder sb = new StringBuilder();

            // Always sent first, so the body begins with "&". Example:
            // "&ignore-failures=True&telemetry-type=...".
            sb.AppendFormat("&ignore-failures={0}", ignoreFailures.ToString());
            // TelemetryType must be set, or this throws.
            sb.AppendFormat("&telemetry-type={0}", TelemetryType.Id);
            if (Entity != null && !string.IsNullOrEmpty(Entity.Id)) { sb.AppendFormat("&entity={0}", Entity.Id); }
            if (Location != null && !string.IsNullOrEmpty(Location.Id)) { sb.AppendFormat("&location={0}", Location.Id); }

            return sb.ToString();
        }

        /// <summary>
        /// No partial update form exists: any field list gives an empty body.
        /// </summary>
        internal string VariableString(params string[] fields) { return string.Empty; }

        internal static string Path { get { return "telemetry/compliance-logs"; } }
    }
}
