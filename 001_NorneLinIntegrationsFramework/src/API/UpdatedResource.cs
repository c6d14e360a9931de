/*
 * Data holder for an updated resource's id, element type, message, provider and uri. It does not
 * derive from ResourceBasic, so the factory does not register it.
 */
namespace NorneLin.Integrations.Framework.API
{
	using System;

	[Serializable]
	[ElementType("updated-resource")]
	public class UpdatedResource
	{
		[FieldName("id", true), DoNotSerialize]
		public String Id { get; set; }

		[FieldName("element-type", true)]
		public String ElementType { get; internal set; }

		[FieldName("message", true)]
		public String Message { get; internal set; }

		[FieldName("provider", true)]
		public String Provider { get; internal set; }

		[FieldName("uri", true), AllowInvalidCharacters, DoNotSerialize]
		public String Uri { get; internal set; }
	}
}
