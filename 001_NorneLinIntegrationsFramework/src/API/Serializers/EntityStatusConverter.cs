/*
 * Builds EntityStatus objects for JSON through ResourceConverter.ConvertType; a resolved type that
 * is not an EntityStatus gives null.
 */
namespace NorneLin.Integrations.Framework.API.Serializers
{
	using Newtonsoft.Json.Linq;
	using Resources;
	using Framework.Serialization.Json;

	public class EntityStatusConverter : JsonCreationConverter<EntityStatus>
	{
		protected override EntityStatus Create(System.Type objectType, JObject jObject)
		{
			return ResourceConverter.ConvertType(objectType, jObject) as EntityStatus;
		}
	}
}
