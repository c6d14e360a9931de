using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// This is the model for a telemetry corrective action that you can retrieve using the REST API.
    /// </summary>
    [Serializable]
    [ElementType("telemetry-corrective-action")]
    public class TelemetryCorrectiveAction : Resource, IUpdatable
    {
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
        /// The message about the corrective action.
        /// </summary>
        [FieldName("message"), RequiredField, Multiline]
        public string Message { get; set; }

        /// <summary>
        /// Returns the date when the record was transcribed on the server.
        /// </summary>
        [FieldName("recorded")]
        public ApiDateTime Recorded { get; set; }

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
        /// Constructs a blank corrective action object.
        /// </summary>
        public TelemetryCorrectiveAction() { }

        /// <summary>
        /// Constructs a corrective action object with various properties specified.
        /// </summary>
        /// <param name="message">The corrective action message.</param>
        /// <param name="telemetryType">The type of telemetry that is being recorded.</param>
        public TelemetryCorrectiveAction(string message, TelemetryType telemetryType)
        {
            Message = message;
            TelemetryType = telemetryType;
        }

        #region IUpdatable members
        string IUpdatable.VariableString() { return VariableString(); }

        string IUpdatable.VariableString(params string[] fields) { return VariableString(fields); }
        #endregion

        internal string VariableString()
        {
            StringBuilder sb = new StringBuilder();

            // Message is always sent and must be non-null. The ToString call on a string adds
            // nothing.
            sb.AppendFormat("&message={0}", System.Uri.EscapeDataString(Message.ToString()));
            sb.AppendFormat("&telemetry-type={0}", TelemetryType.Id);
            if (Entity != null && !string.IsNullOrEmpty(Entity.Id)) { sb.AppendFormat("&entity={0}", Entity.Id); }
            if (Location != null && !string.IsNullOrEmpty(Location.Id)) { sb.AppendFormat("&location={0}", Location.Id); }
            // Recorded is sent only when set and later than ApiDateTime.Minimum, so a default or
            // minimum date is left out.
            if (Recorded != null && Recorded > ApiDateTime.Minimum) { sb.AppendFormat("&recorded={0}", Recorded.ToString()); }

            return sb.ToString();
        }

        /// <summary>
        /// Partial updates always produce an empty body.
        /// </summary>
        internal string VariableString(params string[] fields) { return string.Empty; }

        internal static string Path { get { return "telemetry/corrective-actions"; } }
    }
}
