using System;
using System.Threading.Tasks;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>FamilyContactMessageHistory</c> class represents the client side data object used to manage data about 
	/// historical statuses and readings for messages displayed on the family view board in BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed data only retrievable.
	/// </remarks>
	[Serializable, ElementType("family-contact-message-history")]
	public class FamilyContactMessageHistory : Resource
	{
		/// <summary>
		/// Whether to display this message in boards in the family view application.
		/// </summary>
		[FieldName("displayable-on-family-view-board")]
		public bool? IsDisplayableOnFamilyViewBoard { get; protected set; }

		/// <summary>
		/// The entity status associated with this family contact message history item.
		/// </summary>
		[FieldName("entity-status")]
		public EntityStatus EntityStatus { get; protected set; }

		/// <summary>
		/// Whether to show this message in the family view application with high priority.
		/// </summary>
		[FieldName("high-priority")]
		public bool? IsHighPriority { get; protected set; }
		
		/// <summary>
		/// The location associated with this family contact message history.
		/// </summary>
		[FieldName("location")]
		public Location Location { get; protected set; }

		/// <summary>
		/// The message to display.
		/// </summary>
		[FieldName("message")]
		public Message Message { get; protected set; }

		/// <summary>
		/// The milestone of the work flow entity that this message is displayed for.
		/// </summary>
		[FieldName("milestone")]
		public Milestone Milestone { get; protected set; }

		/// <summary>
		/// The work flow entity this message is displayed for.
		/// </summary>
		[FieldName("work-flow-entity")]
		public WorkFlowEntity WorkFlowEntity { get; protected set; }


		/// <summary>
		/// Constructs an empty <c>FamilyContactMessageHistory</c> object.
		/// </summary>
		protected FamilyContactMessageHistory()
		{
		}

		/// <summary>
		/// This is the base path for history. The by-work-flow-entity route is appended to it in
		/// LoadAllByWorkFlowEntity.
		/// </summary>
		internal static string Path
		{
			get { return "history/family-contact-messages"; }
		}

		/// <summary>
		/// Retrieves the minimum BribeVex api version needed in order to use this resource.
		/// </summary>
		/// <param name="bribeVexVersion">The version of BribeVex being used, if it was obtained from the BribeVex top-level URL. If null, the default BribeVexVersion configuration value is used.</param>
		/// <returns>A string containing the minimum BribeVex api version needed in order to use the API endpoints attached to this resource.</returns>
		public override string GetApiVersion(Version bribeVexVersion)
		{
			// This always returns "internal", which matches the /api/internal/ route on the
			// ApiMethod below.
			return "internal";
		}

		/// <summary>
		/// Retrieves a list of <c>FamilyContactMessageHistory</c> objects from BribeVex based on the given <c>WorkFlowEntity</c> object. Pagination is available for this endpoint. The first page of results will be returned when no pagination information is provided.
		/// </summary>
		/// <param name="connection">The API connection to use.</param>
		/// <param name="entity">The <c>WorkFlowEntity</c> object to get the family contact message history for.</param>
		/// <param name="convention">(Optional) The collection convention to use for pagination.</param>
		/// <returns>A Task which returns an API response object containing a list of <c>FamilyContactMessageHistory</c> objects.</returns>
		[ApiMethod(@"/api/internal/rest/history/family-contact-messages/by-work-flow-entity/{work-flow-taggable-id}", ApiRequestType.Get)]
		public static Task<BribeVexDataListResponse<FamilyContactMessageHistory>> LoadAllByWorkFlowEntity(IApiConnection connection, WorkFlowEntity entity, ApiCollectionConvention<FamilyContactMessageHistory> convention)
		{
			// The URL is the REST root, the by-work-flow-entity route, the entity's Id and then
			// the serializer extension. For example, it ends in
			// ".../by-work-flow-entity/{id}.json".
			return connection.GetResourceList<FamilyContactMessageHistory>($"{connection.RestUrl(typeof(FamilyContactMessageHistory))}history/family-contact-messages/by-work-flow-entity/{entity.Id}.{connection.Serializer.Extension}", convention);
		}
	}
}
