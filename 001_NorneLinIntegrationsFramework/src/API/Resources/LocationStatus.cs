/*
 * Models a named, optionally coloured location status and turns it into form-encoded update
 * strings for the location-statuses endpoint, either in full or for a chosen set of fields.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("location-status")]
    public class LocationStatus : Resource, IUpdatable
    {
        #region Constructors

        public LocationStatus() : base() { }

        public LocationStatus(string name) : base()
        {
            Name = name;
        }

        #endregion Constructors

        #region Properties - Serializable

        [RequiredField]
        [FieldName("name")]
        public string Name { get; set; }
        [FieldName("color")]
        public string Color { get; set; }

        #endregion Properties - Serializable

        #region Methods - API Formatting

        #region Updatable Methods

        /// <summary>
        /// The explicit IUpdatable members only forward to the internal overloads, so interface
        /// callers and in-assembly callers get the same text.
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
        /// Name is required, because Uri.EscapeDataString throws ArgumentNullException on null.
        /// Color is skipped when it is null or empty, so a Name of "Open" with no colour gives
        /// "&amp;name=Open".
        /// </summary>
        internal string VariableString()
        {
            var result = new System.Text.StringBuilder();
            result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            if (!String.IsNullOrEmpty(Color))
            {
                result.AppendFormat("&color={0}", System.Uri.EscapeDataString(Color));
            }
            return result.ToString();
        }

        /// <summary>
        /// Emits one pair for each matching entry in fields, in the caller's order. Unknown names
        /// are ignored, and a repeated name repeats its pair. A null Color is sent as an empty
        /// value, so fields {"Color"} gives "&amp;color=", which the full form would leave out.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            var result = new System.Text.StringBuilder();

            foreach (var field in fields)
            {
                if (field == "Name")
                    result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                if (field == "Color")
                    result.AppendFormat("&color={0}", System.Uri.EscapeDataString(Color ?? string.Empty));
            }

            return result.ToString();
        }

        #endregion Updatable Methods

        #endregion Methods - API Formatting

        #region URL Properties

        internal static string Path
        {
            get
            {
                return "location-statuses";
            }
        }

        #endregion URL Properties

        #region "To-String" Methods

        public override string ToString()
        {
            return Name;
        }

        #endregion "To-String" Methods
    }
}
