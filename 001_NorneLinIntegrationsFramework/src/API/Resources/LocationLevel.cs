/*
 * Describes one level of the location hierarchy as a read-only resource with a name and a rank,
 * served under the location-levels path, and exposes nine well-known levels as static properties.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("location-level")]
    public class LocationLevel : Resource
    {
        /// <summary>
        /// Name and Rank have protected setters, so outside code can read them but not assign them.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }
        [FieldName("rank")]
        public int Rank { get; protected set; }

        #region Constructors

        public LocationLevel() : base() { }

        #endregion Constructors

        #region URL Properties

        internal static string Path
        {
            get
            {
                return "location-levels";
            }
        }

        #endregion URL Properties

        #region Static Methods

        #endregion Static Methods

        #region Static Properties

        /// <summary>
        /// These nine static levels have internal setters, so only code in this assembly can assign
        /// them, and each returns null until it has been assigned.
        /// </summary>
        [StaticResource("Enterprise")]
        public static LocationLevel Enterprise { get; internal set; }

        [StaticResource("Campus")]
        public static LocationLevel Campus { get; internal set; }

        [StaticResource("Facility")]
        public static LocationLevel Facility { get; internal set; }

        [StaticResource("Floor")]
        public static LocationLevel Floor { get; internal set; }

        [StaticResource("Wing")]
        public static LocationLevel Wing { get; internal set; }

        [StaticResource("Zone")]
        public static LocationLevel Zone { get; internal set; }

        [StaticResource("SubZone")]
        public static LocationLevel SubZone { get; internal set; }

        [StaticResource("Room")]
        public static LocationLevel Room { get; internal set; }

        [StaticResource("SubRoom")]
        public static LocationLevel SubRoom { get; internal set; }

        #endregion Static Properties

        #region "To-String" Methods

        /// <summary>
        /// Returns Name, which is null for an instance whose name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion "To-String" Methods
    }
}
