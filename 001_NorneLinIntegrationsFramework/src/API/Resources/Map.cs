/*
 * Models a map image with a name, scaling, an optional location, region display settings and a
 * zoom level, and builds form-encoded update strings on top of the ReferenceResource text, for an
 * internal API under the maps path. The obsolete single Scale feeds both axis scales, so callers
 * that set only Scale still set ScaleX and ScaleY. Regions is created empty in every constructor
 * and can be replaced only by this class or a derived one.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("map")]
    public class Map : ReferenceResource, IUpdatable, IActivatable
    {
        #region Constructors

        public Map() : base() {
            Regions = new BribeVexList<MapRegion>();
        }

        [Obsolete("Scale is removed in LBI 5.4. Use scaleX and scaleY instead.")]
        public Map(BinaryData image, string name, decimal scale) : base()
        {
            Regions = new BribeVexList<MapRegion>();
            Image = image;
            Name = name;
            Scale = scale;
        }

        public Map(BinaryData image, string name, decimal scaleX, decimal scaleY, Location location) : base()
        {
            Regions = new BribeVexList<MapRegion>();
            Image = image;
            Name = name;
            ScaleX = scaleX;
            ScaleY = scaleY;
            Location = location;
        }

        #endregion Constructors

        #region Properties - Serializable

        [RequiredField]
        [FieldName("image")]
        public BinaryData Image { get; set; }
        [RequiredField]
        [FieldName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Backing field for Scale, needed because its setter does more than store the value.
        /// </summary>
        private decimal? scale;
        [FieldName("scale")]
        [Obsolete("Removed in LBI 5.4. Use ScaleX and ScaleY instead.")]
        public decimal? Scale
        {
            get { return scale; }
            // Setting Scale overwrites both axis scales with the same value, null included.
            // Setting ScaleX or ScaleY afterwards changes only that axis and leaves scale as it
            // was.
            set
            {
                scale = value;
                ScaleX = value;
                ScaleY = value;
            }
        }
        [FieldName("scale-x")]
        public decimal? ScaleX { get; set; }
        [FieldName("scale-y")]
        public decimal? ScaleY { get; set; }
        [FieldName("location")]
        public Location Location { get; set; }
        [FieldName("show-regions")]
        public bool? ShowRegions { get; set; }
        [FieldName("zoom-level")]
        public int? ZoomLevel { get; set; }
        [FieldName("regions")]
        public BribeVexList<MapRegion> Regions { get; protected set; }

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
        /// Starts from the base class text, then adds the image id and the name, both of which must
        /// be non-null, and adds each optional field only when it is set. After Scale = 2 the
        /// output contains "&amp;scale=2&amp;scale-x=2&amp;scale-y=2". Location is skipped when it
        /// is null or its Id is null or empty. Bools print as "True" or "False".
        /// </summary>
        internal override string VariableString()
        {
            var result = new System.Text.StringBuilder(base.VariableString());

            result.AppendFormat("&image={0}", Image.Id);
            result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            if (Scale != null)
            {
                result.AppendFormat("&scale={0}", Scale.ToString());
            }
            if (ScaleX != null)
            {
                result.AppendFormat("&scale-x={0}", ScaleX.ToString());
            }
            if (ScaleY != null)
            {
                result.AppendFormat("&scale-y={0}", ScaleY.ToString());
            }
            if (Location != null && !String.IsNullOrEmpty(Location.Id))
            {
                result.AppendFormat("&location={0}", Location.Id);
            }
            if (ShowRegions != null)
            {
                result.AppendFormat("&show-regions={0}", ShowRegions.ToString());
            }
            if (ZoomLevel != null)
            {
                result.AppendFormat("&zoom-level={0}", ZoomLevel.ToString());
            }

            return result.ToString();
        }

        /// <summary>
        /// Starts with the base class text for the same field list, then emits the requested fields
        /// in order. Nulls are not filtered out: a null Scale, ScaleX, ScaleY, ShowRegions or
        /// ZoomLevel gives an empty value, because Nullable ToString returns "". A null Image or
        /// Location throws NullReferenceException.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            var result = new System.Text.StringBuilder(base.VariableString(fields));

            foreach (var field in fields)
            {
                if (field == "Image")
                    result.AppendFormat("&image={0}", Image.Id);
                if (field == "Name")
                    result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                if (field == "Scale")
                    result.AppendFormat("&scale={0}", Scale.ToString());
                if (field == "ScaleX")
                    result.AppendFormat("&scale-x={0}", ScaleX.ToString());
                if (field == "ScaleY")
                    result.AppendFormat("&scale-y={0}", ScaleY.ToString());
                if (field == "Location")
                    result.AppendFormat("&location={0}", Location.Id);
                if (field == "ShowRegions")
                    result.AppendFormat("&show-regions={0}", ShowRegions.ToString());
                if (field == "ZoomLevel")
                    result.AppendFormat("&zoom-level={0}", ZoomLevel.ToString());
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
                return "maps";
            }
        }

        #endregion URL Properties

        #region Methods - API Version

        /// <summary>
        /// Ignores the version argument and always returns "internal", like LogLevel, MapPosition
        /// and LocationStatusChange.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        #endregion Methods - API Version

        #region "To-String" Methods

        public override string ToString()
        {
            return Name;
        }

        #endregion "To-String" Methods
    }
}
