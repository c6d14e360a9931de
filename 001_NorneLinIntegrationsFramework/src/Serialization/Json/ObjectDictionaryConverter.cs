/*
 * Reads and writes a Dictionary<string, object> so that each value keeps its runtime type. Each
 * entry becomes an object holding a "$type" name, in the simple assembly format from
 * ReflectionUtils.GetTypeName, and a "$value". WriteJson sends each entry down one of three paths:
 * direct serialization for strings and primitives, an array of wrapped items for enumerables, or a
 * property-by-property object for everything else. ReadJson reverses this. It resolves each
 * "$type" through ReflectionUtils.ResolveTypeName and the serializer's binder, rebuilds IList
 * types and arrays item by item, and deserializes other values with the resolved type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace NorneLin.Integrations.Framework.Serialization.Json
{
    
        public class ObjectDictionaryConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                // Matches Dictionary<string, object> and any type derived from it.
                return typeof(Dictionary<string, object>).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo());
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JObject jObject = JObject.Load(reader);

                // Entries go into the existing dictionary when the serializer supplies one; Add
                // then throws if a key read from JSON is already present.
                var entries = (Dictionary<string, object>)existingValue ?? new Dictionary<string, object>();

                foreach (KeyValuePair<string, JToken> entry in jObject)
                {
                    var entryTypeToken = entry.Value["$type"];
                    var qualifiedTypeName = (string)entryTypeToken;
                    Type entryType;

                    JsonContract contract;
                    // Throws JsonSerializationException when the binder fails or returns null, so
                    // an unknown "$type" stops the whole read.
                    ReflectionUtils.ResolveTypeName(entryTypeToken.CreateReader(), out entryType, out contract, qualifiedTypeName, serializer);

                    object value;
                    // Lists and arrays are written as wrapped type/value items.
                    if (typeof(IList).IsAssignableFrom(entryType))
                    {
                        // A typed list is filled directly; an array is copied from the items read.
                        var valueList = entryType.IsArray ? new System.Collections.Generic.List<object>() : (IList)Activator.CreateInstance(entryType);
                        foreach (var listItem in (JArray)entry.Value["$value"])
                        {
                            // A null item is written as a bare null.
                            if (listItem.Type == JTokenType.Null)
                            {
                                // Keeps null positions, matching the WriteNull on the writing
                                // side.
                                valueList.Add(null);
                                continue;
                            }

                            var listEntryTypeToken = listItem["$type"];
                            var listItemQualifiedTypeName = (string)listEntryTypeToken;
                            Type listEntryType;

                            JsonContract listEntryContract;
                            ReflectionUtils.ResolveTypeName(listEntryTypeToken.CreateReader(), out listEntryType, out listEntryContract, listItemQualifiedTypeName, serializer);

                            var listEntryValueToken = listItem["$value"];

                            // Each item is deserialized with its own recorded type, so one list
                            // can hold values of mixed types.
                            var listValue = serializer.Deserialize(listEntryValueToken.CreateReader(), listEntryType);

                            valueList.Add(listValue);
                        }

                        value = valueList;
                        if (entryType.IsArray)
                        {
                            // Example: entryType int[] with three items read gives a new int[3],
                            // filled from the temporary list.
                            value = Array.CreateInstance(entryType.GetElementType(), valueList.Count);
                            valueList.CopyTo((Array)value, 0);
                        }
                    }
                    else
                    {
                        var valueToken = entry.Value["$value"];
                        value = serializer.Deserialize(valueToken.CreateReader(), entryType);
                    }

                    entries.Add(entry.Key, value);
                }

                return entries;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var dictionary = value as Dictionary<string, object>;

                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> entry in dictionary)
                {
                    WriteDictionaryEntry(writer, serializer, entry);
                }
                writer.WriteEndObject();

            }

            private void WriteDictionaryEntry(JsonWriter writer, JsonSerializer serializer, KeyValuePair<string, object> entry)
            {
                if (entry.Value == null)
                {
                    // Null values are left out entirely, so after a round trip the key is missing
                    // rather than mapped to null.
                    return;
                }

                var entryValueType = entry.Value.GetType();
                var entryValueTypeInfo = entryValueType.GetTypeInfo();
                // The simple format drops version and culture details: "MyApp.Order, MyApp,
                // Version=..., Culture=neutral" becomes "MyApp.Order, MyApp".
                var typeName = ReflectionUtils.GetTypeName(entryValueType, TypeNameAssemblyFormatHandling.Simple);

                writer.WritePropertyName(entry.Key);

                writer.WriteStartObject();
                writer.WritePropertyName("$type");
                writer.WriteValue(typeName);
                writer.WritePropertyName("$value");

                // strings and primitives are serialized directly

                if (entryValueType == typeof(string) ||
                    entryValueTypeInfo.IsPrimitive)
                {
                    // The string test comes before the IEnumerable test; in the other order a
                    // string, being enumerable, would be written as an array of characters.
                    serializer.Serialize(writer, entry.Value, entryValueType);
                }
                // Add support for things that are IEnumerable
                else if (entryValueType.IsImplementationOf(typeof(IEnumerable)))
                {
                    // Each item gets its own $type/$value wrapper. On reading, only types
                    // implementing IList are rebuilt item by item.
                    WriteDictionaryEntryEnumerable(writer, serializer, entry);
                }
                // just pop the properties into the json when writing out
                else
                {
                    // The object is written as its own properties and read back by a plain
                    // Deserialize with the resolved type.
                    WriteDictionaryEntryOther(writer, serializer, entry, entryValueType);
                }

                writer.WriteEndObject();
            }

        private void WriteDictionaryEntryEnumerable(JsonWriter writer, JsonSerializer serializer, KeyValuePair<string, object> entry)
        {
            writer.WriteStartArray();

            foreach (var item in (IEnumerable)entry.Value)
            {
                if(item == null)
                {
                    writer.WriteNull();
                }
                else
                {
                    var itemType = item.GetType();
                    writer.WriteStartObject();
                    var itemTypeName = ReflectionUtils.GetTypeName(itemType, TypeNameAssemblyFormatHandling.Simple);
                    writer.WritePropertyName("$type");
                    writer.WriteValue(itemTypeName);
                    writer.WritePropertyName("$value");

                    // The item is serialized with its runtime type, which is the same type named
                    // in its "$type".
                    serializer.Serialize(writer, item, item.GetType());

                    writer.WriteEndObject();
                }
            }

            writer.WriteEndArray();
        }

            private void WriteDictionaryEntryOther(JsonWriter writer, JsonSerializer serializer, KeyValuePair<string, object> entry, System.Type type)
            {
                writer.WriteStartObject();

            var writtenKeys = new System.Collections.Generic.Dictionary<string, object>();

            // Only a public getter is required here; static properties are not filtered out,
            // unlike in JsonCreationConverter.
            foreach (var property in type.GetRuntimeProperties().Where(x => x.GetMethod != null && x.GetMethod.IsPublic))
                {
                // CanWrite is true for any setter, private ones included, which matches the
                // properties ContractResolver lets a reader fill.
                if (property.CanWrite)
                {
                    var propertyName = property.Name;

                    // A repeated name is skipped when the earlier value was non-null; otherwise
                    // the name is written again with the later value.
                    if (writtenKeys.ContainsKey(propertyName))
                    {
                        if (writtenKeys[propertyName] != null)
                        {
                            continue;
                        }

                        writtenKeys.Remove(propertyName);
                    }

                    writer.WritePropertyName(propertyName);
                    var propertyValue = property.GetValue(entry.Value);

                    var converter = property.GetCustomAttribute<JsonConverterAttribute>();

                    if (converter != null)
                    {
                        // The converter named by [JsonConverter] is created with its parameterless
                        // constructor; without the attribute, the declared property type drives
                        // serialization.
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
