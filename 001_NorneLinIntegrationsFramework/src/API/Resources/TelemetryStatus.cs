using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// An action that can be performed in response to Telemetry values reaching a configured threshold.
    /// </summary>
    [ElementType("telemetry-status")]
    [System.Serializable]
    public class TelemetryStatus : Resource, IUpdatable
    {
        /// <summary>
        /// Name of the Telemetry Status.
        /// </summary>
        [FieldName("name"), RequiredField]
        public string Name { get; set; }

        /// <summary>
        /// Telemetry Status configured in local BribeVex for an hospital.
        /// </summary>
        [FieldName("logical-key")]
        public string LogicalKey { get; protected set; }

        /// <summary>
        /// Icon used to identify this status.
        /// </summary>
        [FieldName("icon")]
        public BinaryData Icon { get; protected set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryStatus"/> class.
        /// </summary>
        protected TelemetryStatus() { }

        /// <summary>
        /// Explicit interface member; forwards to the internal overload so callers inside the
        /// library can build the string without casting to IUpdatable.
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
        /// Builds the full update body. Name is the only field sent and carries no leading '&amp;',
        /// so the result can be used directly as a form body, e.g. Name "Low Temp" gives
        /// "name=Low%20Temp".
        /// </summary>
        internal string VariableString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("name={0}", System.Uri.EscapeDataString(Name));
            return sb.ToString();
        }

        /// <summary>
        /// Builds a partial update body from property names. Every matched field is written with a
        /// leading '&amp;', so a call with { "Name" } yields "&amp;name=...". Names other than
        /// "Name" are ignored, and an empty array yields an empty string.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string field in fields)
            {
                // Matching is by exact, case-sensitive property name.
                if (field == "Name")
                {
                    sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Relative API path for this resource type, used when building endpoint URLs.
        /// </summary>
        internal static string Path
        {
            get { return "telemetry/statuses"; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
