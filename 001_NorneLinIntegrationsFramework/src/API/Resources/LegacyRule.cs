using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The legacy message (type of rule) resource.
    /// </summary>
    [Serializable]
    [ElementType("legacy-rule")]
    [Obsolete("Removed in BribeVex version 5.0")]
    public class LegacyRule : Resource
    {
        #region Properties

        /// <summary>
        /// The legacy-rule-attribute list for this rule.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("attributes")]
        public BribeVexList<LegacyRuleAttribute> Attributes { get; protected set; }

        /// <summary>
        /// Whether or not the legacy-rule is currently ongoing.
        /// </summary>
        [FieldName("enabled")]
        public bool? IsEnabled { get; protected set; }

        /// <summary>
        /// The display of the ending time (e.g. 'PM').
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("end-am")]
        public string EndAM { get; protected set; }

        /// <summary>
        /// The ending hour of the legacy rule.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("end-hour")]
        public int? EndHour { get; protected set; }

        /// <summary>
        /// The ending minute of the legacy rule.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("end-minute")]
        public int? EndMinute { get; protected set; }

        /// <summary>
        /// The default location that the legacy rule is concerned with.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("location")]
        public Location Location { get; protected set; }

        /// <summary>
        /// The name of the legacy message (type of rule).
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// The resulting actions that are returned once the message (type of rule) is evaluated.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("resulting-actions")]
        public BribeVexList<ResultingActionDescription> ResultingActions { get; protected set; }

        /// <summary>
        /// The display of the starting time (e.g. 'AM').
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("start-am")]
        public string StartAM { get; protected set; }

        /// <summary>
        /// The starting hour of the legacy rule.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("start-hour")]
        public int? StartHour { get; protected set; }

        /// <summary>
        /// The starting minute of the legacy rule.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("start-minute")]
        public int? StartMinute { get; protected set; }

        #endregion

        #region Internal Constructor(s)

        /// <summary>
        /// Protected, so rules only come from responses. The lists start empty so they are never
        /// null before loading.
        /// </summary>
        protected LegacyRule()
        {
            Attributes = new BribeVexList<LegacyRuleAttribute>();
            ResultingActions = new BribeVexList<ResultingActionDescription>();
        }

        #endregion

        #region Protected/Internal Region

        internal new static string Path => "legacy-rules";

        /// <inheritdoc />
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        #endregion

        #region API Methods

        /// <summary>
        /// Disables the legacy-rule.
        /// </summary>
        [ApiMethod("/api/internal/rest/legacy-rules/{id:\\w+}/disable", ApiRequestType.Post)]
        public Task<BribeVexResponse> Disable(IApiConnection connection)
        {
            // Id must be loaded, since it forms the URL; the body is empty.
            return connection.Post($"{connection.CreateByIdUrl<LegacyRule>(Id)}/disable.{connection.Serializer.Extension}", string.Empty);
        }

        /// <summary>
        /// Enables the legacy-rule.
        /// </summary>
        [ApiMethod("/api/internal/rest/legacy-rules/{id:\\w+}/enable", ApiRequestType.Post)]
        public Task<BribeVexResponse> Enable(IApiConnection connection)
        {
            return connection.Post($"{connection.CreateByIdUrl<LegacyRule>(Id)}/enable.{connection.Serializer.Extension}", string.Empty);
        }

        /// <summary>
        /// Updates the attribute value.
        /// </summary>
        /// <param name="attributeName">The name of the attribute to update.</param>
        /// <param name="value">The value to update the attribute to.</param>
        /// <remarks>
        /// As per LBI's API information, value is required to be updated, regardless of whether or not it is
        /// part of the request body.
        /// </remarks>
        [ApiMethod("/api/internal/rest/legacy-rules/{id:\\w+}/update-attribute/{name}", ApiRequestType.Post)]
        public Task<BribeVexResponse> UpdateAttribute(IApiConnection connection, string attributeName, string value)
        {
            return connection.Post($"{connection.CreateByIdUrl<LegacyRule>(Id)}/update-attribute/{System.Uri.EscapeDataString(attributeName)}.{connection.Serializer.Extension}", $"value={System.Uri.EscapeDataString(value ?? string.Empty)}");
        }

        /// <summary>
        /// Updates the time value.
        /// </summary>
        /// <param name="startTime">The starting time, in HH:mm format.</param>
        /// <param name="endTime">The ending time, in HH:mm format.</param>
        /// <remarks>
        /// As per LBI's API information, both start-time and end-time is required to be updated, regardless of whether or not they are both
        /// part of the request body.
        /// </remarks>
        [ApiMethod("/api/internal/rest/legacy-rules/{id:\\w+}/update-time", ApiRequestType.Post)]
        public Task<BribeVexResponse> UpdateTime(IApiConnection connection, string endTime = null, string startTime = null)
        {
            // Each time is sent only when given, so a call with neither sends an empty body.
            List<string> sections = new List<string>();

            if (endTime != null)
            {
                sections.Add($"end-time={endTime}");
            }

            if (startTime != null)
            {
                sections.Add($"start-time={startTime}");
            }

            // Times go in as given, expected in HH:mm form, for example
            // end-time=17:30&start-time=08:00.
            return connection.Post($"{connection.CreateByIdUrl<LegacyRule>(Id)}/update-time.{connection.Serializer.Extension}", string.Join("&", sections));
        }

        #endregion

        #region Object Overrides

        /// <inheritdoc />
        public override string ToString()
        {
            // Can be null for a rule whose name was never loaded.
            return Name;
        }

        #endregion
    }
}
