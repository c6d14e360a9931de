/*
 * Builds Entity objects for JSON by passing them to ResourceConverter.ConvertType; the as cast
 * gives null for non-entity types.
 */
namespace NorneLin.Integrations.Framework.API.Serializers
{
	using Newtonsoft.Json.Linq;
	using Resources;
	using Framework.Serialization.Json;

	public class EntityConverter : JsonCreationConverter<Entity>
	{
		protected override Entity Create(System.Type objectType, JObject jObject)
		{
			return ResourceConverter.ConvertType(objectType, jObject) as Entity;
		}
	}
}
