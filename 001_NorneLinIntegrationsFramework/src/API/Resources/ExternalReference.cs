using System;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>ExternalReference</c> class represents the client side data object used to send and receive data about
	/// an external reference to and from BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed undeletable.
	/// </remarks>
	[Serializable, ElementType("external-reference")]
	public class ExternalReference : Resource
	{
		/// <summary>
		/// The external reference ID.
		/// </summary>
		[FieldName("external-id")]
		public string ExternalId { get; set; }

		/// <summary>
		/// The external reference system key.
		/// </summary>
		[FieldName("system-key")]
		public string SystemKey { get; set; }

		/// <summary>
		/// Constructs an empty <c>ExternalReference</c> object.
		/// </summary>
		public ExternalReference()
		{
		}

		/// <summary>
		/// Constructs an <c>ExternalReference</c> object with the specified system key and external ID.
		/// </summary>
		/// <param name="systemKey">The system key.</param>
		/// <param name="externalId">The external ID.</param>
		/// <remarks>
		/// Assumed creatable.
		/// </remarks>
		public ExternalReference(string systemKey, string externalId)
		{
			// The parameter order is systemKey first and then externalId, which is the reverse of
			// the assignments here.
			ExternalId = externalId;
			SystemKey = systemKey;
		}
	}
}
