/*
 * Chooses the resource class for a JSON object from its ElementType or Uri. It returns a new empty
 * instance from ResourceFactory.
 */
namespace NorneLin.Integrations.Framework.API.Serializers
{
	using System;
	using System.Text.RegularExpressions;
	using Newtonsoft.Json.Linq;
	using Framework.Serialization.Json;

	public class ResourceConverter : JsonCreationConverter<ResourceBasic>
	{
		protected override ResourceBasic Create(Type objectType, JObject jObject)
		{
			return ConvertType(objectType, jObject);
		}

		public static ResourceBasic ConvertType(Type objectType, JObject jObject)
		{
			// The objectType argument is never used; only the JSON content decides the type.
			String elementType = jObject["ElementType"]?.ToString();
			if (String.IsNullOrEmpty(elementType))
			{
				// Try to figure it out from the Path
				Match pathMatch = Regex.Match(jObject["Uri"]?.ToString() ?? String.Empty, @"^/api/.*/rest/([^/]*)/", RegexOptions.IgnoreCase);
				if (!pathMatch.Success)
					throw new JsonConversionException(String.Format("Unable to convert Resource object: {0}", jObject.ToString()));
				elementType = pathMatch.Groups[1].Value;
			}

			ResourceBasic instance = ResourceFactory.Instance.GetInstance(elementType);
			if (instance == null)
				throw new JsonConversionException(String.Format("Unable to convert Resource object of type {0}", elementType));
			return instance;
		}
	}
}
