/*
 * Extends the resulting action attribute with a logical key, and loads the description-scoped
 * attributes for one description id and attribute name through the internal API.
 */
using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A ResultingActionAttribute api resource that is set within the context of a RuleDescription.
    /// </summary>
    [Serializable]
    [ElementType("resulting-action-description-attribute")]
    public class ResultingActionDescriptionAttribute : ResultingActionAttribute
    {
        /// <summary>
        /// Protected, as in the base class, so instances are not created with new from outside the
        /// hierarchy.
        /// </summary>
        protected ResultingActionDescriptionAttribute() { }

        /// <summary>
        /// Logical key for this ResultingActionDescriptionAttributesAttribute.
        /// </summary>
        [FieldName("logical-key")]
        public string LogicalKey { get; protected set; }

        internal static string Path { get { return "resulting-action-description-attributes"; } }

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        [ApiMethod("/api/internal/rest/resulting-action-attributes/by-description/{description-id}/{name}", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<ResultingActionDescriptionAttribute>> LoadByDescription(IApiConnection connection, string descriptionId, string name, ApiCollectionConvention<ResultingActionDescriptionAttribute> convention = null)
        {
            // Unlike the base class's loader, this builds its path under
            // "resulting-action-description-attributes". For descriptionId "7" and name "size" it
            // ends in "by-description/7/size." plus the serializer's extension.
            return connection.GetResource<ResultingActionDescriptionAttribute>(string.Format("{0}resulting-action-description-attributes/by-description/{1}/{2}.{3}", connection.RestUrl(typeof(ResultingActionDescriptionAttribute)), descriptionId, name, connection.Serializer.Extension), convention);
        }
    }
}
