/*
 * Converts between the API's JSON and the framework's objects, using Newtonsoft's JToken tree and
 * reflection. Reading keeps date strings and decimals raw. Read then dispatches on the target
 * type: resources are created through ResourceFactory and filled field by field, while dates,
 * dictionaries, lists and plain values each have their own branch. Writing walks objects
 * recursively and tracks the resources on the current path, so a cycle ends in a short reference.
 * Field-name maps are cached per type for all instances, while BribeVexVersion belongs to each
 * instance and reaches dates and generated uris.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorneLin.Integrations.Framework.API.Events;
using NorneLin.Integrations.Framework.Serialization.Json;

namespace NorneLin.Integrations.Framework.API.Serializers
{
    /// <summary>
    /// The API's JSON: keys are the [FieldName] values; every resource object carries element-type,
    /// id and uri, and its type comes from element-type, else from the uri's path, through
    /// ResourceFactory. Lists are {"first-result","limit","total-count","values"}, write results
    /// {"updated-resources":[..]}, events {"values":[{"element-type":"event",..}]}.
    /// </summary>
    public class JsonSerializer : IBribeVexSerializer
    {
        /// <summary>
        /// Only Write uses this, for date types other than ApiDate; it includes milliseconds and an
        /// offset such as +02:00.
        /// </summary>
        private const string DateFormat = "yyyy-MM-ddTHH:mm:ss.fffzzz";
        /// <summary>
        /// Static, so the reflection cost for a type is paid once across all serializer instances.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>> fieldCache = new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();

        public string Extension => "json";

        public string ContentType => "application/json";

        public Version BribeVexVersion { get; set; }

        public ResourceBasic GetResource(string responseData)
        {
            // Blank text gives null rather than a parse error.
            return string.IsNullOrWhiteSpace(responseData) ? null : (ResourceBasic)Read(Parse(responseData), typeof(ResourceBasic));
        }

        public ListResponse GetResources(string responseData)
        {
            JToken token = Parse(responseData);
            // Takes a bare array or an envelope's values; any other shape gives an empty list.
            JArray values = Values(token) ?? new JArray();
            var envelope = token as JObject;
            // Missing envelope numbers default to 0, except total-count, which falls back to the
            // number of values. A bare array of 3 items gives FirstResult 0, Limit 0 and
            // TotalCount 3.
            return new ListResponse
            {
                FirstResult = (int?)envelope?["first-result"] ?? 0,
                Limit = (int?)envelope?["limit"] ?? 0,
                TotalCount = (int?)envelope?["total-count"] ?? values.Count,
                Values = values.Select(x => (ResourceBasic)Read(x, typeof(ResourceBasic))).ToList()
            };
        }

        /// <summary>
        /// Fills UpdatedResources from a write result; a body that is not JSON is left in Content.
        /// </summary>
        public void ParseResponse(BribeVexResponse response, bool decodeIds = false)
        {
            try
            {
                // UpdatedResources is replaced only when the body is a JSON object whose
                // updated-resources is an array or an envelope. Non-JSON text is swallowed as a
                // JsonException, and the earlier value is kept.
                if (Values((Parse(response.Content) as JObject)?["updated-resources"]) is JArray updated)
                    response.UpdatedResources = updated.Select(x => (UpdatedResource)Read(x, typeof(UpdatedResource))).ToList();
            }
            catch (JsonException)
            {
            }
            if (decodeIds)
                response.UpdatedResources.ForEach(x => x.Id = IdConverter.DecodeID(x.Id));
        }

        /// <summary>
        /// Keys of an event that are not its fields go to its Attributes.
        /// </summary>
        public List<BribevexEvent> GetEvents(string eventData)
        {
            // Items of values that are not objects are skipped. Each event is built with
            // non-public constructors allowed.
            return (Values(Parse(eventData)) ?? new JArray()).OfType<JObject>().Select(x =>
            {
                var e = (BribevexEvent)Fill(Activator.CreateInstance(typeof(BribevexEvent), true), x);
                // Keeps each event's original JSON in compact form.
                e.RawData = x.ToString(Formatting.None);
                return e;
            }).ToList();
        }

        public string SerializeResource(Resource resource)
        {
            return Write(resource, NewPath()).ToString(Formatting.None);
        }

        public string SerializeResources<T>(List<T> list) where T : Resource
        {
            var path = NewPath();
            return new JObject
            {
                ["first-result"] = 0,
                ["limit"] = list.Count,
                ["total-count"] = list.Count,
                ["values"] = new JArray(list.Select(x => Write(x, path)))
            }.ToString(Formatting.None);
        }

        public string SerializeEvents(IEnumerable<BribevexEvent> events, Guid? clientId = null, object extraData = null)
        {
            var path = NewPath();
            var result = new JObject { ["values"] = new JArray(events.Select(x => Write(x, path))) };
            if (clientId != null)
                result["client-id"] = clientId.ToString();
            return result.ToString(Formatting.None);
        }

        private static JToken Parse(string text)
        {
            // Date strings stay text so the ApiDateBase constructors parse them, and numbers
            // become decimal rather than double.
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
            {
                return JToken.ReadFrom(reader);
            }
        }

        /// <summary>
        /// The items of a JSON array or of a list envelope's "values".
        /// </summary>
        private static JArray Values(JToken token)
        {
            return token as JArray ?? (token as JObject)?["values"] as JArray;
        }

        private object Read(JToken token, Type type)
        {
            // JSON null yields null for any target type, which Fill then skips for non-nullable
            // value types.
            if (token == null || token.Type == JTokenType.Null)
                return null;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            // An untyped target becomes a resource when the object has element-type or uri. A
            // non-object token for a resource type yields null.
            if (typeof(ResourceBasic).IsAssignableFrom(t) || (t == typeof(object) && token is JObject o && (o["element-type"] != null || o["uri"] != null)))
                return token is JObject resource ? ReadResource(resource, t) : null;
            if (typeof(ApiDateBase).IsAssignableFrom(t))
            {
                // Integer tokens are read as Unix milliseconds and strings go to the string
                // constructor, so every date type needs both constructors.
                object date = token.Type == JTokenType.Integer ? Activator.CreateInstance(t, (long)token, true) : Activator.CreateInstance(t, (string)token);
                if (date is ApiDateTime dateTime)
                    dateTime.BribeVexVersion = BribeVexVersion;
                return date;
            }
            if (t == typeof(Dictionary<string, string>))
                return ((JObject)token).Properties().ToDictionary(x => x.Name, x => (string)x.Value, StringComparer.OrdinalIgnoreCase);
            // Generic lists accept a bare array or an envelope's values, and each item is read as
            // the list's element type; a List<int> reads [1,2] and {"values":[1,2]} alike.
            if (t.IsGenericType && typeof(IList).IsAssignableFrom(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JToken item in Values(token) ?? new JArray())
                    list.Add(Read(item, t.GetGenericArguments()[0]));
                return list;
            }
            // Untyped scalars give their CLR value; arrays and objects give their compact JSON
            // text.
            if (t == typeof(object))
                return (token as JValue)?.Value ?? token.ToString(Formatting.None);
            // Other classes are created, with non-public constructors allowed, and filled by field
            // name; everything else goes to Newtonsoft.
            if (token is JObject obj && t.IsClass)
                return Fill(Activator.CreateInstance(t, true), obj);
            return token.ToObject(t);
        }

        private ResourceBasic ReadResource(JObject o, Type declared)
        {
            // element-type wins, and the uri is tried only when the factory knows no such element
            // type.
            ResourceBasic instance = ResourceFactory.Instance.GetInstance((string)o["element-type"]) ?? FromUri((string)o["uri"]);
            // Falls back to the declared type when it is concrete and not object.
            if (instance == null && !declared.IsAbstract && declared != typeof(object))
                instance = (ResourceBasic)Activator.CreateInstance(declared, true);
            // Also throws when the factory's type does not fit the declared one, such as a
            // department object read where Staff is declared.
            if (instance == null || !declared.IsInstanceOfType(instance))
                throw new JsonConversionException(String.Format("Unable to convert Resource object to {0}: {1}", declared.Name, o.ToString(Formatting.None)));
            return (ResourceBasic)Fill(instance, o);
        }

        /// <summary>
        /// Tries the uri's path after "/rest/" from its longest prefix down, so that paths of
        /// several segments (e.g. history/movements/staff) are found too.
        /// </summary>
        private static ResourceBasic FromUri(string uri)
        {
            int rest = uri?.IndexOf("/rest/", StringComparison.OrdinalIgnoreCase) ?? -1;
            if (rest < 0)
                return null;
            // 6 is the length of "/rest/", and any query text is cut off.
            string[] segments = uri.Substring(rest + 6).Split('?')[0].Split('/');
            // "/api/2.0/rest/history/movements/staff/12.json" tries "history/movements/staff/12",
            // then "history/movements/staff", then shorter prefixes.
            for (int n = segments.Length; n > 0; n--)
            {
                ResourceBasic instance = ResourceFactory.Instance.GetInstance(string.Join("/", segments.Take(n)).Replace(".json", ""));
                if (instance != null)
                    return instance;
            }
            return null;
        }

        private object Fill(object target, JObject o)
        {
            var fields = Fields(target.GetType());
            foreach (JProperty property in o.Properties())
            {
                if (fields.TryGetValue(property.Name, out PropertyInfo field))
                {
                    // A property found through a derived type may lack a setter there while its
                    // declaring type has a private one, so DeclaredOnly looks it up on that type.
                    MethodInfo setter = field.SetMethod ?? field.DeclaringType.GetProperty(field.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetMethod;
                    object value = Read(property.Value, field.PropertyType);
                    // Null is never assigned to a non-nullable value type, which keeps its
                    // existing value.
                    if (setter != null && (value != null || !field.PropertyType.IsValueType || Nullable.GetUnderlyingType(field.PropertyType) != null))
                        setter.Invoke(target, new[] { value });
                }
                else if (target is BribevexEvent e && property.Name != "element-type")
                {
                    // Unknown keys of an event, apart from element-type, are kept in Attributes.
                    e.Attributes[property.Name] = Read(property.Value, typeof(object));
                }
            }
            return target;
        }

        private static Dictionary<string, PropertyInfo> Fields(Type type)
        {
            return fieldCache.GetOrAdd(type, t =>
            {
                var map = new Dictionary<string, PropertyInfo>();
                // Only instance properties with a getter count, and attributes are read with
                // inheritance.
                foreach (PropertyInfo property in t.GetRuntimeProperties().Where(x => x.GetMethod != null && !x.GetMethod.IsStatic))
                    foreach (FieldNameAttribute attribute in property.GetCustomAttributes(typeof(FieldNameAttribute), true))
                        if (!map.ContainsKey(attribute.Name))
                            map[attribute.Name] = property;
                return map;
            });
        }

        private static HashSet<object> NewPath()
        {
            // Compares by reference, so two distinct but equal objects are not taken for a cycle.
            return new HashSet<object>(ReferenceEqualityComparer.Instance);
        }

        /// <summary>
        /// A resource met again inside itself is written as element-type, id and uri only.
        /// </summary>
        private JToken Write(object value, HashSet<object> path)
        {
            switch (value)
            {
                case null:
                    return JValue.CreateNull();
                // ApiDate is matched before ApiDateBase, so plain dates keep yyyy-MM-dd.
                case ApiDate date:
                    return date.ToString();
                case ApiDateBase dateTime:
                    return dateTime.DateTimeOffset.ToString(DateFormat, CultureInfo.InvariantCulture);
                case string text:
                    return text;
                case byte[] bytes:
                    return Convert.ToBase64String(bytes);
                // String dictionaries are matched before IEnumerable; otherwise they would become
                // arrays of pairs.
                case IDictionary<string, string> dictionary:
                    return JObject.FromObject(dictionary);
                case IEnumerable list:
                    return new JArray(list.Cast<object>().Select(x => Write(x, path)));
            }
            var fields = Fields(value.GetType());
            // Objects with no [FieldName] properties are handed to Newtonsoft whole.
            if (fields.Count == 0)
                return JToken.FromObject(value);
            var o = new JObject();
            if (value is ResourceBasic resource)
            {
                // The class's ElementType attribute wins over the instance's ElementType.
                o["element-type"] = resource.GetType().GetCustomAttribute<ElementTypeAttribute>(true)?.Name ?? (resource as Resource)?.ElementType;
                o["id"] = resource.Id;
                // Without a stored Uri, one is built from the type's Path and the Id.
                o["uri"] = resource.Uri ?? UriOf(resource);
                // A resource already on the path is written with only the three header fields, as
                // when a child refers back to its parent.
                if (!path.Add(resource))
                    return o;
            }
            else if (value is BribevexEvent)
            {
                o["element-type"] = "event";
            }
            // Header keys already set are not written twice. Fields marked DoNotSerialize and null
            // values are left out.
            foreach (var field in fields.Where(x => !o.ContainsKey(x.Key) && x.Value.GetCustomAttribute<DoNotSerializeAttribute>(true) == null))
            {
                object fieldValue = field.Value.GetValue(value);
                if (fieldValue != null)
                    o[field.Key] = Write(fieldValue, path);
            }
            if (value is BribevexEvent e)
                foreach (var attribute in e.Attributes.Where(x => !o.ContainsKey(x.Key)))
                    o[attribute.Key] = Write(attribute.Value, path);
            // Removed after writing, so the same resource can still appear in full in sibling
            // positions.
            path.Remove(value);
            return o;
        }

        private string UriOf(ResourceBasic resource)
        {
            try
            {
                Type type = resource.GetType();
                string path = ResourceFactory.Instance.GetStaticPropertyValue<string>(type, "Path");
                // A resource without an Id gets no uri, and a failed lookup such as a missing Path
                // also gives null.
                return resource.Id == null ? null : $"/api/{ResourceFactory.Instance.GetApiVersion(type, BribeVexVersion)}/rest/{path}/{resource.Id}";
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
