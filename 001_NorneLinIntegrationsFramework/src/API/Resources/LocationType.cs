/*
 * Models a location type with a name, an optional area flag, area managers and custom attributes,
 * and builds form-encoded update strings from it for the location-types endpoint. Both
 * constructors create empty lists, so the formatting methods can read Count and iterate without
 * null checks.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("location-type")]
    public class LocationType : Resource, IUpdatable, ICustomAttributes
    {
        #region Constructors

        public LocationType() : base()
        {
            Attributes = new BribeVexList<ResourceAttribute>();
            AreaManagers = new BribeVexList<Staff>();
        }

        public LocationType(string name) : base()
        {
            Attributes = new BribeVexList<ResourceAttribute>();
            AreaManagers = new BribeVexList<Staff>();
            Name = name;
        }

        #endregion Constructors

        #region Properties - Serializable

        [RequiredField]
        [FieldName("name")]
        public string Name { get; set; }
        [FieldName("is-area")]
        public bool? IsArea { get; set; }
        [FieldName("area-managers")]
        public BribeVexList<Staff> AreaManagers { get; set; }
        /// <summary>
        /// Both lists must stay non-null for VariableString, which reads AreaManagers.Count and
        /// passes Attributes on to ResourceAttribute. The public setters allow either list to be
        /// replaced.
        /// </summary>
        [FieldName("attributes")]
        public BribeVexList<ResourceAttribute> Attributes { get; set; }

        #endregion Properties - Serializable

        #region Methods - API Formatting

        #region Updatable Methods

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Builds the full update. Name always comes first. is-area follows only when IsArea is
        /// set, where bool.ToString gives "True" or "False". Then comes whatever ResourceAttribute
        /// adds for the attributes, and the area-manager list only when it has entries. Name must
        /// be non-null for the escape call.
        /// </summary>
        internal string VariableString()
        {
            var result = new System.Text.StringBuilder();
            result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            if (IsArea != null)
            {
                result.AppendFormat("&is-area={0}", IsArea.Value.ToString());
            }
            ResourceAttribute.ApplyAttributesToVariableString(result, Attributes);
            if(AreaManagers.Count > 0)
            {
                result.Append(AreaManagers.ToApiAddString("area-managers"));
            }
            return result.ToString();
        }

        /// <summary>
        /// Emits only the named fields, in the given order. Unlike the full form, IsArea is read
        /// through .Value, so naming "IsArea" while it is null throws InvalidOperationException.
        /// AreaManagers is appended even when the list is empty.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            var result = new System.Text.StringBuilder();

            foreach (var field in fields)
            {
                if (field == "Name")
                    result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                if (field == "IsArea")
                    result.AppendFormat("&is-area={0}", IsArea.Value.ToString());
                if (field == "Attributes")
                    ResourceAttribute.ApplyAttributesToVariableString(result, Attributes);
                if (field == "AreaManagers")
                    result.Append(AreaManagers.ToApiAddString("area-managers"));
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
                return "location-types";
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
