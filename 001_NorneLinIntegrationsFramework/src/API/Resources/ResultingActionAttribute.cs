/*
 * Represents a named attribute value tied to a resulting action description, and loads such
 * attributes by description id and attribute name through the internal API version.
 */
using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// An ResultingAction attribute api resource.
    /// </summary>
    [Serializable]
    [ElementType("resulting-action-attribute")]
    public class ResultingActionAttribute : Resource
    {
        /// <summary>
        /// The name of the attribute.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Logical key for this ResultingActionAttribute.
        /// </summary>
        [FieldName("resulting-action")]
        public ResultingActionDescription ResultingAction { get; protected set; }

        /// <summary>
        /// The value of the attribute.
        /// </summary>
        [FieldName("value")]
        public string Value { get; protected set; }

        /// <summary>
        /// Protected, so outside code cannot create instances with new;
        /// ResultingActionDescriptionAttribute derives from it.
        /// </summary>
        protected ResultingActionAttribute() { }

        internal static string Path { get { return "resulting-action-attributes"; } }

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        [ApiMethod("/api/internal/rest/resulting-action-attributes/by-description/{description-id}/{name}", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<ResultingActionAttribute>> LoadByDescription(IApiConnection connection, string descriptionId, string name, ApiCollectionConvention<ResultingActionAttribute> convention = null)
        {
            // The URL is the RestUrl base for this type followed by the path. For descriptionId
            // "7" and name "size" it ends in "by-description/7/size." plus the serializer's
            // extension. Neither value is escaped, and no slash is inserted after the RestUrl
            // result.
            return connection.GetResource<ResultingActionAttribute>(string.Format("{0}resulting-action-attributes/by-description/{1}/{2}.{3}", connection.RestUrl(typeof(ResultingActionAttribute)), descriptionId, name, connection.Serializer.Extension), convention);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
