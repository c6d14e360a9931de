/*
 * Base for converters that choose the concrete instance to deserialize into. A subclass's Create
 * looks at the loaded JSON object and returns a T, which the serializer then populates. Writing
 * walks public instance getters by reflection, skips [JsonIgnore], honours a per-property
 * [JsonConverter], and uses CLR property names as keys.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reflection;

namespace NorneLin.Integrations.Framework.Serialization.Json
{
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        /// <summary>
        /// Receives the whole JObject before any population, so a subclass can branch on any field
        /// to choose which instance to return.
        /// </summary>
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType)
        {
            // Claims T and every type assignable to it, so derived types also go through Create.
            return typeof(T).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                // skip reading this 
                reader.Skip();
                // A JSON null yields null without calling Create.
                return null;
            }

            // Load JObject from stream
            JObject jObject = JObject.Load(reader);

            // Create target object based on JObject
            T target = Create(objectType, jObject);

            // Populate the object properties
            serializer.NullValueHandling = NullValueHandling.Ignore;
            // The set on NullValueHandling is made on the passed serializer itself, so JSON nulls
            // leave the values Create assigned, and the setting also stays for later reads with
            // that serializer. Population uses a fresh reader over the JObject because
            // JObject.Load has already consumed the original reader.
            serializer.Populate(jObject.CreateReader(), target);

            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            var writtenKeys = new System.Collections.Generic.Dictionary<string, object>();

            foreach (var property in value.GetType().GetRuntimeProperties().Where(x => x.GetMethod != null && x.GetMethod.IsPublic && !x.GetMethod.IsStatic))
            {
                var ignoreAttribute = property.GetCustomAttribute<JsonIgnoreAttribute>(true);

                if (ignoreAttribute == null)
                {
                    var propertyName = property.Name;

                    // GetRuntimeProperties can list a name twice, for example a property hidden
                    // with new. A repeat is skipped when the value written earlier was non-null;
                    // otherwise the name is written again with the later value.
                    if (writtenKeys.ContainsKey(propertyName))
                    {
                        if (writtenKeys[propertyName] != null)
                        {
                            continue;
                        }

                        writtenKeys.Remove(propertyName);
                    }

                    writer.WritePropertyName(propertyName);
                    var propertyValue = property.GetValue(value);

                    var converter = property.GetCustomAttribute<JsonConverterAttribute>();

                    if (converter != null)
                    {
                        // The converter named by the attribute is created with its parameterless
                        // constructor on every write.
                        var jsonConverter = (JsonConverter)Activator.CreateInstance(converter.ConverterType);
                        jsonConverter.WriteJson(writer, propertyValue, serializer);
                    }
                    else
                    {
                        serializer.Serialize(writer, propertyValue, property.PropertyType);
                    }

                    writtenKeys.Add(propertyName, propertyValue);
                }
            }

            writer.WriteEndObject();
        }
    }
}
