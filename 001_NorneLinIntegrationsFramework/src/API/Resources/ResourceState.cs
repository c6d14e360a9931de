using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The state of a resource.
    /// </summary>
    [Serializable]
    [ElementType("resource-state")]
    public class ResourceState : ResourceBasic
    {
        /// <summary>
        /// Shows the state's display name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Gets the name of the current resource state.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Relative path segment for this resource type.
        /// </summary>
        internal static string Path { get { return "resource-states"; } }

        /// <summary>
        /// Gets the active resource state.
        /// </summary>
        public static ResourceState Active { get { return new ResourceState { Id = "active", Name = "Active" }; } }

        /// <summary>
        /// Gets the inactive resource state.
        /// </summary>
        public static ResourceState Inactive { get { return new ResourceState { Id = "inactive", Name = "Inactive" }; } }

        /// <summary>
        /// Gets the deleted resource state.
        /// </summary>
        public static ResourceState Deleted { get { return new ResourceState { Id = "deleted", Name = "Deleted" }; } }

        /// <summary>
        /// Loads a collection of Active Resource State items.
        /// </summary>
        /// <param name="connection">Connection to the api.</param>
        /// <param name="convention">Convention for sorting, pagination, etc.</param>
        [ApiMethod("/api/2.0/rest/resource-states/active", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<ResourceState>> LoadActive(IApiConnection connection, ApiCollectionConvention<ResourceState> convention = null)
        {
            // The second argument is the sub-path after the resource path, and it matches the
            // route in the ApiMethod attribute.
            return ResourceBasic.Load<ResourceState>(connection, "active", convention);
        }

        /// <summary>
        /// Loads a collection of Inactive Resource State items.
        /// </summary>
        /// <param name="connection">Connection to the api.</param>
        /// <param name="convention">Convention for sorting, pagination, etc.</param>
        [ApiMethod("/api/2.0/rest/resource-states/inactive", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<ResourceState>> LoadInactive(IApiConnection connection, ApiCollectionConvention<ResourceState> convention = null)
        {
            return ResourceBasic.Load<ResourceState>(connection, "inactive", convention);
        }

        /// <summary>
        /// Loads a collection of Deleted Resource State items.
        /// </summary>
        /// <param name="connection">Connection to the api.</param>
        /// <param name="convention">Convention for sorting, pagination, etc.</param>
        [ApiMethod("/api/2.0/rest/resource-states/deleted", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<ResourceState>> LoadDeleted(IApiConnection connection, ApiCollectionConvention<ResourceState> convention = null)
        {
            return ResourceBasic.Load<ResourceState>(connection, "deleted", convention);
        }
    }
}
