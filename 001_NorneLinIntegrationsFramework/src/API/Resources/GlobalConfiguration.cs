using System;
using System.Linq;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The global configuration resource.
    /// </summary>
    [Serializable]
    [ElementType("global-configuration")]
    public class GlobalConfiguration : Resource
    {
        #region Contructor(s)

        /// <summary>
        /// The parameterless constructor for <see cref="GlobalConfiguration"/>.
        /// </summary>
        public GlobalConfiguration()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// If enabled, Accuround assistance needed alarms will be fired.
        /// </summary>
        [FieldName("accuround-assistance-needed-enabled")]
        [RequiredField]
        public bool? AccuRoundAssistanceNeededEnabled { get; set; }

        /// <summary>
        /// The date format.
        ///
        /// Will always be an 'wired-system-value' DateTimeFormat.
        /// </summary>
        [FieldName("date-format")]
        public DateTimeFormat DateFormat { get; set; }

        /// <summary>
        /// A full, long date format.
        ///
        /// Will always be a 'wired-system-value' DateTimeFormat.
        /// </summary>
        [FieldName("full-date-format")]
        public DateTimeFormat FullDateFormat { get; set; }

        /// <summary>
        /// The logo image to be used in desktop.
        /// </summary>
        [FieldName("logo")]
        public BinaryData Logo { get; set; }

        /// <summary>
        /// A group UUID provisioned onto all ios beacons for discovery.
        /// </summary>
        [FieldName("proximity-group-uuid")]
        public string ProximityGroupUuid { get; set; }

        /// <summary>
        /// The mean (weighted average) RSSI value used to classify and localize to for near, immediate, and far beacons.
        /// </summary>
        [FieldName("proximity-rssi-threshold")]
        public int? ProximityRssiThreshold { get; set; }

        /// <summary>
        /// An iOS proximity provider receiver to allow location proximity identifiers to be read from third party providers.
        /// Hospital may also choose a locally provisioned provider as well (beacon device manager).
        /// </summary>
        [FieldName("proximity-sensor-provider")]
        public string ProximitySensorProvider { get; set; }

        /// <summary>
        /// The default refused tag location.
        /// Required!
        /// </summary>
        [FieldName("refused-tag-location")]
        [RequiredField]
        public Location RefusedTagLocation { get; set; }

        /// <summary>
        /// The name of the "color pallette" that the front-end product (like messaging) is using now.
        /// </summary>
        [FieldName("theme")]
        public string Theme { get; set; }

        /// <summary>
        /// The time format.
        /// </summary>
        [FieldName("time-format")]
        public DateTimeFormat TimeFormat { get; set; }

        #endregion

        #region Protected/Internal Region

        /// <summary>
        /// Builds the update body from every set field. The result starts with '&amp;' when any
        /// field is present and is empty when none is.
        /// </summary>
        internal string VariableString()
        {
            var ret = new StringBuilder();

            if (AccuRoundAssistanceNeededEnabled.HasValue)
            {
                // Formats through bool.ToString, so the value is sent as "True" or "False".
                ret.AppendFormat("&accuround-assistance-needed-enabled={0}", AccuRoundAssistanceNeededEnabled);
            }

            if (DateFormat != null && !string.IsNullOrEmpty(DateFormat.Id))
            {
                ret.AppendFormat("&date-format={0}", DateFormat.Id);
            }

            if (FullDateFormat != null && !string.IsNullOrEmpty(FullDateFormat.Id))
            {
                ret.AppendFormat("&full-date-format={0}", FullDateFormat.Id);
            }

            if (Logo != null && !string.IsNullOrEmpty(Logo.Id))
            {
                ret.AppendFormat("&logo={0}", Logo.Id);
            }

            if (!string.IsNullOrEmpty(ProximityGroupUuid))
            {
                // The UUID is appended unescaped, so it is assumed to hold no reserved characters.
                ret.AppendFormat("&proximity-group-uuid={0}", ProximityGroupUuid);
            }

            if (ProximityRssiThreshold.HasValue)
            {
                // A nullable int turns into plain digits, for example -70 becomes "-70".
                ret.AppendFormat("&proximity-rssi-threshold={0}", ProximityRssiThreshold.ToString());
            }

            if (!string.IsNullOrEmpty(ProximitySensorProvider))
            {
                ret.AppendFormat("&proximity-sensor-provider={0}", ProximitySensorProvider);
            }

            // Here an empty Id is still sent, unlike the other references, which need a non-empty
            // Id.
            if (RefusedTagLocation?.Id != null)
            {
                ret.AppendFormat("&refused-tag-location={0}", RefusedTagLocation.Id);
            }

            if (!string.IsNullOrEmpty(Theme))
            {
                ret.AppendFormat("&theme={0}", System.Uri.EscapeDataString(Theme));
            }

            if (TimeFormat != null && !string.IsNullOrEmpty(TimeFormat.Id))
            {
                ret.AppendFormat("&time-format={0}", TimeFormat.Id);
            }

            return ret.ToString();
        }

        /// <summary>
        /// Writes only the named fields, in the given order, matched by C# property name.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            var ret = new StringBuilder();

            foreach (var prop in fields)
            {
                if (prop == nameof(AccuRoundAssistanceNeededEnabled))
                {
                    // .Value throws when the flag is null, so it can only be named once it has
                    // been set.
                    ret.AppendFormat("&accuround-assistance-needed-enabled={0}", AccuRoundAssistanceNeededEnabled.Value.ToString());
                }
                else if (prop == nameof(DateFormat))
                {
                    ret.AppendFormat("&date-format={0}", DateFormat.Id);
                }
                else if (prop == nameof(FullDateFormat))
                {
                    ret.AppendFormat("&full-date-format={0}", FullDateFormat.Id);
                }
                else if (prop == nameof(Logo))
                {
                    ret.AppendFormat("&logo={0}", Logo.Id);
                }
                else if (prop == nameof(ProximityGroupUuid))
                {
                    ret.AppendFormat("&proximity-group-uuid={0}", ProximityGroupUuid);
                }
                else if (prop == nameof(ProximityRssiThreshold))
                {
                    // A null threshold makes an empty value here, so the field is sent blank
                    // rather than left out.
                    ret.AppendFormat("&proximity-rssi-threshold={0}", ProximityRssiThreshold.ToString());
                }
                else if (prop == nameof(ProximitySensorProvider))
                {
                    ret.AppendFormat("&proximity-sensor-provider={0}", ProximitySensorProvider);
                }
                else if (prop == nameof(RefusedTagLocation))
                {
                    ret.AppendFormat("&refused-tag-location={0}", RefusedTagLocation.Id);
                }
                else if (prop == nameof(Theme))
                {
                    ret.AppendFormat("&theme={0}", System.Uri.EscapeDataString(Theme));
                }
                else if (prop == nameof(TimeFormat))
                {
                    ret.AppendFormat("&time-format={0}", TimeFormat.Id);
                }
            }

            return ret.ToString();
        }

        internal new static string Path => "global-configuration";

        #endregion

        #region Object Overrides

        /// <inheritdoc />
        public override string ToString()
        {
            // Identifies the single configuration record by its Id.
            return Id;
        }

        #endregion
    }
}
