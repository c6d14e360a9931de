/*
 * Represents a read-only position on a map, with x and y coordinates and a flag for whether it was
 * calculated, and loads lists of positions for a location from an internal API.
 */
using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("map-position")]
    public class MapPosition : Resource
    {
        #region Constructors

        public MapPosition() : base() { }

        #endregion Constructors

        #region Properties - Serializable

        [FieldName("calculated")]
        public bool? IsCalculated { get; protected set; }
        [FieldName("map")]
        public Map Map { get; protected set; }
        [FieldName("x")]
        public decimal? X { get; protected set; }
        [FieldName("y")]
        public decimal? Y { get; protected set; }

        #endregion Properties - Serializable

        #region URL Properties

        internal static string Path
        {
            get
            {
                return "map-positions";
            }
        }

        #endregion URL Properties

        #region Methods - API Version

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        #endregion Methods - API Version

        #region Static Methods

        /// <summary>
        /// Builds the query in order: the location id, then entity and event-time only when given,
        /// then the collection convention text, using the default convention when none is passed.
        /// For location L1 and entity E2 the query reads "location=L1&amp;entity=E2&amp;" followed
        /// by the convention text. location must be non-null. The request goes to the MapPosition
        /// REST URL plus "map-positions." and the serializer's extension. The convention argument
        /// as passed, possibly null, still goes to GetResourceList.
        /// </summary>
        [ApiMethod("/api/internal/rest/map-positions", ApiRequestType.Get)]
        public static async Task<BribeVexDataListResponse<MapPosition>> LoadAll(IApiConnection connection, Location location, Entity entity = null, ApiDateTime eventTime = null, ApiCollectionConvention<MapPosition> convention = null)
        {
            var queryString = new System.Text.StringBuilder();
            queryString.AppendFormat("location={0}", location.Id);
            if (entity != null)
            {
                queryString.AppendFormat("&entity={0}", entity.Id);
            }
            if (eventTime != null)
            {
                queryString.AppendFormat("&event-time={0}", eventTime.ToString());
            }
            queryString.AppendFormat("&{0}", convention == null ? ApiCollectionConvention<MapPosition>.Default.GetApiString() : convention.GetApiString());
            return await connection.GetResourceList<MapPosition>(
                $"{connection.RestUrl(typeof(MapPosition))}map-positions.{connection.Serializer.Extension}?{queryString}",
                convention);
        }

        #endregion Static Methods
    }
}
