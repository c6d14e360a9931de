/*
 * Represents a status change recorded for a location, pairing the location with its new status,
 * and points the history lookup at an internal API path.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("location-status-change")]
    public class LocationStatusChange : StatusChange
    {
        #region Properties - Serializable

        [FieldName("location")]
        public Location Location { get; protected set; }
        [FieldName("status")]
        public LocationStatus Status { get; protected set; }

        #endregion Properties - Serializable

        #region URL Properties

        /// <summary>
        /// Declared new to hide the inherited StatusChange.Path, so code that reads
        /// LocationStatusChange.Path gets the location-specific history route.
        /// </summary>
        internal static new string Path
        {
            get
            {
                return "history/status-changes/location";
            }
        }

        #endregion URL Properties

        #region Methods - API Version

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        #endregion Methods - API Version


    }
}
