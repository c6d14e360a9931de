// Stand-in for the BribeVex server's resource store: seeded resources, filters, sorting, field selection and writes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BribeVexServer
{
    public class ApiError : Exception
    {
        public int Status { get; }
        public ApiError(string message, int status = 400) : base(message) { Status = status; }
    }

    public class Store
    {
        // element-type:path[:internal][:union path]
        const string TypeTable = "staff:staff:entities equipment:equipment:entities patient-visit:patient-visits:entities supply:supplies:entities " +
            "equipment-type:equipment-types:entity-types staff-type:staff-types:entity-types patient-visit-type:patient-visit-types:entity-types supply-type:supply-types:entity-types " +
            "equipment-status:equipment-statuses:entity-statuses staff-status:staff-statuses:entity-statuses patient-visit-status:patient-visit-statuses:entity-statuses supply-status:supply-statuses:entity-statuses " +
            "location:locations location-level:location-levels location-type:location-types map:maps:internal map-position:map-positions:internal binary-data:binary-data " +
            "sensor:sensors battery-state:battery-states alert:alerts alert-stage:alert-stages security-role:security-roles:internal authorization:authorizations:internal " +
            "login:logins department:departments patient:patients resource-state:resource-states last-telemetry-reading:last-telemetry-readings";
        const string Digits = "bcdfghjklmnpqrstvwxz";
        static readonly HashSet<string> RefFields = new HashSet<string> { "type", "status", "current-location", "department", "parent-location", "parent-type", "location", "map",
            "image", "photo", "location-level", "battery-state", "staff", "login", "assigned-location", "current-container", "patient", "map-location", "security-roles",
            "locations", "authorizations", "sensors", "current-stage", "resource-state", "location-types", "closer", "alerting-location", "alerting-entity" };
        static readonly HashSet<string> ListFields = new HashSet<string> { "security-roles", "locations", "authorizations", "sensors", "location-types", "primary-locations" };

        readonly Dictionary<string, (string path, string ver)> kinds = new Dictionary<string, (string, string)>();
        readonly Dictionary<string, List<string>> paths = new Dictionary<string, List<string>>();
        readonly Dictionary<string, JsonObject> objs = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();
        long nextId = 1000;

        /// <summary>Raised on every write with "created", "updated" or "deleted" and the resource.</summary>
        public event Action<string, JsonObject> Changed;

        public Store(string seedFile)
        {
            foreach (var t in TypeTable.Split(' '))
            {
                var p = t.Split(':');
                var ver = p.Contains("internal") ? "internal" : "2.0";
                kinds[p[0]] = (p[1], ver);
                AddPath(p[1], p[0]);
                if (p.Length > 2 && p[p.Length - 1] != "internal") AddPath(p[p.Length - 1], p[0]);
            }
            var seed = JsonNode.Parse(File.ReadAllText(seedFile), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })["objects"].AsArray().Select(x => x.AsObject()).ToList();
            nextId = Math.Max(nextId, seed.Select(o => long.TryParse((string)o["id"], out var n) ? n + 1 : 0).Max());
            foreach (var o in seed) Register((JsonObject)o.DeepClone());
        }

        void AddPath(string path, string et)
        {
            if (!paths.TryGetValue(path, out var l)) paths[path] = l = new List<string>();
            l.Add(et);
        }

        /// <summary>Stores o and, in place, every nested resource (an object with element-type) it holds, leaving "#id" references.</summary>
        string Register(JsonObject o)
        {
            var id = (string)o["id"] ?? (nextId++).ToString(CultureInfo.InvariantCulture);
            o["id"] = id;
            var et = (string)o["element-type"];
            if (et != "resource-state" && o["resource-state"] == null) o["resource-state"] = "#active";
            if (et == "binary-data" && o["data"] is JsonValue d)
            {
                data[id] = Convert.FromBase64String((string)d);
                o.Remove("data");
                SetImageSize(o, data[id]);
            }
            foreach (var key in o.Select(p => p.Key).ToList())
            {
                if (o[key] is JsonObject sub && sub["element-type"] != null) o[key] = "#" + Register((JsonObject)sub.DeepClone());
                else if (o[key] is JsonArray arr)
                    o[key] = new JsonArray(arr.Select(x => x is JsonObject s && s["element-type"] != null ? (JsonNode)("#" + Register((JsonObject)s.DeepClone())) : x.DeepClone()).ToArray());
            }
            objs[id] = o;
            return id;
        }

        static void SetImageSize(JsonObject o, byte[] b)
        {
            if (b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                o["width"] = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                o["height"] = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            }
        }

        public List<string> KindsOf(string path) => paths.TryGetValue(path, out var l) ? l : null;
        public IEnumerable<JsonObject> All(List<string> ets) => objs.Values.Where(o => ets.Contains((string)o["element-type"]));
        public byte[] Data(string id) => data.TryGetValue(id, out var b) ? b : null;

        public JsonObject Get(string id) => id != null && objs.TryGetValue(DecodeId(id), out var o) ? o : null;

        public JsonObject Resolve(JsonNode n) => n is JsonValue v && v.GetValueKind() == JsonValueKind.String && ((string)v).StartsWith("#") ? Get(((string)v).Substring(1)) : null;

        JsonObject Parent(JsonObject o) => Resolve(o["parent-location"] ?? o["parent-type"]);

        /// <summary>A stored field, or one computed from the store (parent-hierarchy, children, has-children, uri).</summary>
        public JsonNode Field(JsonObject o, string key)
        {
            switch (key)
            {
                case "parent-hierarchy":
                    var chain = new List<JsonNode>();
                    for (var p = Parent(o); p != null && chain.Count < 20; p = Parent(p)) chain.Insert(0, Ref(p));
                    return new JsonArray(chain.ToArray());
                case "children":
                    return new JsonArray(objs.Values.Where(c => Parent(c) == o).Select(c => (JsonNode)Ref(c)).ToArray());
                case "has-children":
                    return objs.Values.Any(c => Parent(c) == o);
                case "uri":
                    return Uri(o, true);
            }
            return o[key];
        }

        #region ids

        public static string EncodeId(string id)
        {
            if (!long.TryParse(id, out var n) || n < 0) return id;
            var s = "";
            do { s = Digits[(int)(n % 20)] + s; n /= 20; } while (n > 0);
            return "Bx" + s;
        }

        public static string DecodeId(string id)
        {
            if (id == null || id.Length < 3 || !id.StartsWith("Bx") || id.Skip(2).Any(c => Digits.IndexOf(c) < 0)) return id;
            long n = 0;
            foreach (var c in id.Substring(2)) n = n * 20 + Digits.IndexOf(c);
            return n.ToString(CultureInfo.InvariantCulture);
        }

        public string Uri(JsonObject o, bool longIds)
        {
            var k = kinds.TryGetValue((string)o["element-type"], out var x) ? x : ((string)o["element-type"], "2.0");
            return $"/api/{k.Item2}/rest/{k.Item1}/{OutId(o, longIds)}";
        }

        static string OutId(JsonObject o, bool longIds) => longIds ? (string)o["id"] : EncodeId((string)o["id"]);

        #endregion

        #region filters and sorting

        /// <summary>Splits s on sep where sep is outside quotes and brackets.</summary>
        public static List<string> SplitTop(string s, string sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')') depth--;
                else if (!quoted && depth == 0 && string.Compare(s, i, sep, 0, sep.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    parts.Add(s.Substring(start, i - start));
                    start = i + sep.Length;
                    i = start - 1;
                }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        /// <summary>camelCase or PascalCase names become the hyphenated field names (mapPosition.scaleX -> map-position.scale-x).</summary>
        public static string Hyphen(string name)
        {
            name = name.Trim();
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (char.IsUpper(name[i]) && i > 0 && name[i - 1] != '-') sb.Append('-');
                sb.Append(char.ToLowerInvariant(name[i]));
            }
            return sb.ToString();
        }

        static string Inner(string seg) => seg.Substring(seg.IndexOf('(') + 1, seg.LastIndexOf(')') - seg.IndexOf('(') - 1);

        /// <summary>The values a dotted path reaches from o; collections are flattened and references resolved.</summary>
        public List<JsonNode> Eval(JsonObject o, string path)
        {
            var cur = new List<JsonNode> { o };
            foreach (var raw in SplitTop(path, "."))
            {
                var seg = raw.Trim();
                if (seg == "this") continue;
                if (seg == "total-count" || seg == "totalCount") cur = new List<JsonNode> { cur.Count };
                else if (seg.StartsWith("get(")) { var n = int.Parse(Inner(seg)); cur = n < cur.Count ? new List<JsonNode> { cur[n] } : new List<JsonNode>(); }
                else if (seg.StartsWith("filter(")) cur = cur.Where(x => x is JsonObject jo && Match(jo, Inner(seg))).ToList();
                else if (seg.StartsWith("sort(")) cur = Sort(cur.OfType<JsonObject>(), Inner(seg)).Cast<JsonNode>().ToList();
                else
                {
                    var next = new List<JsonNode>();
                    foreach (var x in cur.OfType<JsonObject>())
                    {
                        var v = Field(x, Hyphen(seg));
                        if (v is JsonArray a) next.AddRange(a.Select(i => Resolve(i) ?? i).Where(i => i != null));
                        else if (v != null) next.Add(Resolve(v) ?? v);
                    }
                    cur = next;
                }
            }
            return cur;
        }

        /// <summary>Filter grammar: "path op 'value'" conditions joined by and/or (and binds first); "*" or "" matches all.</summary>
        public bool Match(JsonObject o, string expr)
        {
            if (string.IsNullOrWhiteSpace(expr) || expr.Trim() == "*") return true;
            return SplitTop(expr, " or ").Any(a => SplitTop(a, " and ").All(c => Condition(o, c.Trim())));
        }

        bool Condition(JsonObject o, string c)
        {
            var words = SplitTop(c, " ").Where(w => w.Length > 0).ToList();
            if (words.Count < 3) throw new ApiError($"Invalid filter condition '{c}'");
            var op = words[1].ToLowerInvariant();
            var raw = string.Join(" ", words.Skip(2)).Trim();
            string value = raw == "null" ? null : raw.Length > 1 && raw[0] == '\'' && raw[raw.Length - 1] == '\'' ? raw.Substring(1, raw.Length - 2) : raw;
            // A quote inside a quoted value is written twice; a lone one leaves the value unclosed.
            if (value != null && value.Replace("''", "").Contains('\'')) throw new ApiError($"Invalid filter condition '{c}'");
            value = value?.Replace("''", "'");
            var vals = Eval(o, words[0]);
            if (value == null)
                return op == "eq" ? vals.Count == 0 : op == "ne" ? vals.Count > 0 : throw new ApiError($"Operator '{op}' cannot compare with null");
            switch (op)
            {
                case "eq": return vals.Any(v => Compare(Text(v), value) == 0);
                case "ne": return !vals.Any(v => Compare(Text(v), value) == 0);
                case "lt": return vals.Any(v => Compare(Text(v), value) < 0);
                case "gt": return vals.Any(v => Compare(Text(v), value) > 0);
                case "le": return vals.Any(v => Compare(Text(v), value) <= 0);
                case "ge": return vals.Any(v => Compare(Text(v), value) >= 0);
                case "in":
                    var ids = value.Split(',').Select(x => DecodeId(x.Trim())).ToList();
                    return vals.Any(v => Lineage(v).Any(x => ids.Contains(x)));
                case "contains":
                case "matches":
                    return vals.Any(v => v is JsonObject jo
                        ? value == "" || jo.Any(p => p.Key != "password" && p.Value is JsonValue s && s.GetValueKind() == JsonValueKind.String && !((string)s).StartsWith("#") && ((string)s).Contains(value, StringComparison.OrdinalIgnoreCase))
                        : (Text(v) ?? "").Contains(value, StringComparison.OrdinalIgnoreCase));
            }
            throw new ApiError($"Unknown filter operator '{op}'");
        }

        /// <summary>The id of a resource and of its parents (so a room is "in" its floor), or a plain value.</summary>
        IEnumerable<string> Lineage(JsonNode v)
        {
            if (!(v is JsonObject o)) { yield return DecodeId(Text(v)); yield break; }
            for (int i = 0; o != null && i < 20; o = Parent(o), i++) yield return (string)o["id"];
        }

        public static string Text(JsonNode n) => n switch
        {
            null => null,
            JsonObject o => (string)o["id"],
            JsonArray => null,
            _ => n.GetValueKind() == JsonValueKind.String ? (string)n : n.ToJsonString()
        };

        /// <summary>Numbers and dates compare by value, ids in either encoding alike, other text case-insensitively.</summary>
        static int Compare(string a, string b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            const NumberStyles ns = NumberStyles.Float;
            if (decimal.TryParse(a, ns, CultureInfo.InvariantCulture, out var x) && decimal.TryParse(b, ns, CultureInfo.InvariantCulture, out var y)) return x.CompareTo(y);
            if (a.Length > 9 && b.Length > 9 && DateTimeOffset.TryParse(a.Replace(' ', '+'), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d1)
                && DateTimeOffset.TryParse(b.Replace(' ', '+'), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d2)) return d1.CompareTo(d2);
            return string.Compare(DecodeId(a), DecodeId(b), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Sort specs "path asc|desc", comma separated or repeated, applied in order.</summary>
        public IEnumerable<JsonObject> Sort(IEnumerable<JsonObject> items, string specs)
        {
            IOrderedEnumerable<JsonObject> sorted = null;
            foreach (var spec in SplitTop(specs, ",").Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                var w = SplitTop(spec, " ");
                var desc = w.Count > 1 && w[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
                Func<JsonObject, string> key = o => Text(Eval(o, w[0]).FirstOrDefault());
                var cmp = Comparer<string>.Create(Compare);
                sorted = sorted == null ? (desc ? items.OrderByDescending(key, cmp) : items.OrderBy(key, cmp))
                    : (desc ? sorted.ThenByDescending(key, cmp) : sorted.ThenBy(key, cmp));
            }
            return sorted ?? items;
        }

        #endregion

        #region output

        public class Selection
        {
            public Dictionary<string, Selection> Fields = new Dictionary<string, Selection>();
            public string Filter, Sort;
            public int Get = -1;
        }

        /// <summary>select=a.b,c.filter(x eq '1').d -> a tree of wanted fields; null for no select.</summary>
        public static Selection ParseSelect(string select)
        {
            if (string.IsNullOrWhiteSpace(select)) return null;
            var root = new Selection();
            foreach (var item in SplitTop(select, ",").Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                var node = root;
                foreach (var seg in SplitTop(item, ".").Select(s => s.Trim()))
                {
                    if (seg.StartsWith("filter(")) node.Filter = Inner(seg);
                    else if (seg.StartsWith("sort(")) node.Sort = Inner(seg);
                    else if (seg.StartsWith("get(")) node.Get = int.Parse(Inner(seg));
                    else
                    {
                        var name = Hyphen(seg);
                        if (!node.Fields.TryGetValue(name, out var next)) node.Fields[name] = next = new Selection();
                        node = next;
                    }
                }
            }
            return root;
        }

        public JsonObject Stub(JsonObject o, bool longIds) =>
            new JsonObject { ["element-type"] = (string)o["element-type"], ["id"] = OutId(o, longIds), ["uri"] = Uri(o, longIds) };

        /// <summary>
        /// The selected fields of o, each resource carrying element-type, id and uri. Without a selection the
        /// whole object, with referenced resources expanded to the given depth.
        /// </summary>
        public JsonObject Project(JsonObject o, Selection sel, bool longIds, int depth = 2)
        {
            var r = Stub(o, longIds);
            if (sel == null || sel.Fields.Count == 0)
            {
                foreach (var p in o)
                {
                    if (p.Key == "id" || p.Key == "element-type" || p.Key == "password") continue;
                    var v = p.Value is JsonArray a ? new JsonArray(a.Select(i => Out(i, null, longIds, depth)).Where(i => i != null).ToArray()) : Out(p.Value, null, longIds, depth);
                    if (v != null) r[p.Key] = v;
                }
                return r;
            }
            foreach (var f in sel.Fields)
            {
                if (f.Key == "id" || f.Key == "uri" || f.Key == "element-type") continue;
                var v = Field(o, f.Key);
                if (v is JsonArray a)
                {
                    IEnumerable<JsonNode> items = a.Select(i => Resolve(i) ?? i).Where(i => i != null);
                    if (f.Value.Filter != null) items = items.Where(i => i is JsonObject jo && Match(jo, f.Value.Filter));
                    if (f.Value.Sort != null) items = Sort(items.OfType<JsonObject>(), f.Value.Sort);
                    if (f.Value.Get >= 0) items = items.Skip(f.Value.Get).Take(1);
                    r[f.Key] = new JsonArray(items.Select(i => Out(i, f.Value, longIds, 1)).ToArray());
                }
                else if (Out(v, f.Value, longIds, 1) is JsonNode n) r[f.Key] = n;
            }
            return r;
        }

        JsonNode Out(JsonNode v, Selection sel, bool longIds, int depth)
        {
            var res = v is JsonObject jo && jo["element-type"] != null && jo["id"] != null ? jo : Resolve(v);
            if (res == null) return IsRef(v) ? null : v?.DeepClone();
            return sel == null && depth <= 1 ? Stub(res, longIds) : Project(res, sel, longIds, depth - 1);
        }

        static bool IsRef(JsonNode v) => v is JsonValue s && s.GetValueKind() == JsonValueKind.String && ((string)s).StartsWith("#");

        static string Ref(JsonObject o) => "#" + (string)o["id"];

        #endregion

        #region writes

        /// <summary>Applies a form body (field=value, repeated for lists, a.b=value into an object field) to o.</summary>
        void Apply(JsonObject o, List<KeyValuePair<string, string>> form)
        {
            var et = (string)o["element-type"];
            foreach (var g in form.GroupBy(p => p.Key))
            {
                var key = g.Key;
                var values = g.Select(p => p.Value).ToList();
                var dot = key.IndexOf('.');
                if (dot > 0)
                {
                    if (!(o[key.Substring(0, dot)] is JsonObject sub)) o[key.Substring(0, dot)] = sub = new JsonObject();
                    sub[key.Substring(dot + 1)] = values.Last();
                }
                else if (IsRefField(et, key))
                {
                    var refs = new List<JsonNode>();
                    foreach (var v in values.Where(v => v != ""))
                        refs.Add(Ref(Get(v) ?? throw new ApiError($"No resource with id '{v}' for field '{key}'.")));
                    if (refs.Count > 1 || ListFields.Contains(key) || objs.Values.Any(x => (string)x["element-type"] == et && x[key] is JsonArray)) o[key] = new JsonArray(refs.ToArray());
                    else if (refs.Count == 0) o.Remove(key);
                    else o[key] = refs[0];
                }
                else
                {
                    var v = values.Last();
                    if (key == "name" && string.IsNullOrWhiteSpace(v)) throw new ApiError("'name' cannot be blank.");
                    if (bool.TryParse(v, out var b)) o[key] = b;
                    else if (o[key] is JsonValue old && old.GetValueKind() == JsonValueKind.Number && decimal.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) o[key] = d;
                    else o[key] = v;
                }
            }
        }

        bool IsRefField(string et, string key) =>
            RefFields.Contains(key) || objs.Values.Any(x => (string)x["element-type"] == et && (IsRef(x[key]) || x[key] is JsonArray a && a.Count > 0 && IsRef(a[0])));

        void Raise(string type, JsonObject o) => Changed?.Invoke(type, o);

        public JsonObject Create(string et, List<KeyValuePair<string, string>> form, byte[] bytes = null)
        {
            var o = new JsonObject { ["element-type"] = et };
            if (et == "binary-data")
            {
                if (bytes == null || bytes.Length == 0) throw new ApiError("'data' is a required field.");
                foreach (var f in new[] { "mime-type", "original-file-name" })
                    if (string.IsNullOrEmpty(form.LastOrDefault(p => p.Key == f).Value)) throw new ApiError($"'{f}' is a required field.");
            }
            Apply(o, form);
            Register(o);
            if (bytes != null) { data[(string)o["id"]] = bytes; SetImageSize(o, bytes); }
            Raise("created", o);
            return o;
        }

        public void Update(JsonObject o, List<KeyValuePair<string, string>> form)
        {
            Apply(o, form);
            Raise("updated", o);
        }

        public void Delete(JsonObject o)
        {
            objs.Remove((string)o["id"]);
            data.Remove((string)o["id"]);
            Raise("deleted", o);
        }

        /// <summary>The resource verbs (POST {path}/{id}/{verb}); returns the write result's message.</summary>
        public string Verb(JsonObject o, string verb, List<KeyValuePair<string, string>> form, JsonObject caller)
        {
            string F(string k) => form.LastOrDefault(p => p.Key == k).Value;
            var et = (string)o["element-type"];
            bool entity = paths["entities"].Contains(et);
            switch (verb)
            {
                case "delete":
                    Delete(o);
                    return "deleted";
                case "activate":
                case "inactivate":
                    o["resource-state"] = verb == "activate" ? "#active" : "#inactive";
                    break;
                case "sign-out" when et == "staff":
                    o["signed-out"] = Now();
                    break;
                case "clear" when et == "alert":
                    if (o["closed"] != null) throw new ApiError("The alert is already closed.");
                    o["closed"] = Now();
                    o["current-stage"] = "#closed";
                    if (caller != null) o["closer"] = Ref(caller);
                    if (F("closed-notes") != null) o["closed-notes"] = F("closed-notes");
                    if ((F("corrective") ?? F("corrective-action")) != null) o["corrective-action"] = F("corrective") ?? F("corrective-action");
                    break;
                case "escalate" when et == "alert":
                    var stages = new[] { "#new", "#first-escalation", "#second-escalation" };
                    var at = Array.IndexOf(stages, (string)o["current-stage"]);
                    if (o["closed"] != null || at < 0 || at == stages.Length - 1) throw new ApiError("The alert cannot be escalated further.");
                    o["current-stage"] = stages[at + 1];
                    o[at == 0 ? "first-escalation-date" : "second-escalation-date"] = Now();
                    break;
                case "move" when entity:
                    if (F("new-location") != null)
                    {
                        o["current-location"] = Ref(Get(F("new-location")) ?? throw new ApiError($"No location with id '{F("new-location")}'."));
                        o["date-entered-current-location"] = F("date-moved")?.Replace(' ', '+') ?? Now();
                    }
                    if (F("map") != null)
                    {
                        var map = Get(F("map")) ?? throw new ApiError($"No map with id '{F("map")}'.");
                        var pos = Resolve(o["map-position"]);
                        if (pos == null) o["map-position"] = "#" + Register(pos = new JsonObject { ["element-type"] = "map-position" });
                        pos["map"] = Ref(map);
                        pos["x"] = Num(F("x-position"));
                        pos["y"] = Num(F("y-position"));
                    }
                    break;
                case "update-telemetry" when entity || et == "location":
                    if (F("telemetry-type") == null || F("value") == null) throw new ApiError("'telemetry-type' and 'value' are required.");
                    var type = DecodeId(F("telemetry-type"));
                    var readings = o["last-telemetry-readings"] as JsonArray ?? new JsonArray();
                    foreach (var old in readings.Where(r => (string)Resolve(r)?["telemetry-type"]?["id"] == type).ToList()) readings.Remove(old);
                    var reading = new JsonObject
                    {
                        ["element-type"] = "last-telemetry-reading", ["telemetry-type"] = new JsonObject { ["id"] = type }, ["value"] = Num(F("value")),
                        ["date-read"] = F("date-read")?.Replace(' ', '+') ?? Now()
                    };
                    if (F("telemetry-unit") != null) reading["telemetry-unit"] = new JsonObject { ["id"] = DecodeId(F("telemetry-unit")) };
                    readings.Add("#" + Register(reading));
                    o["last-telemetry-readings"] = readings;
                    break;
                case "take-sensor" when entity:
                    var sensor = Get(F("sensor")) ?? objs.Values.FirstOrDefault(s => (string)s["element-type"] == "sensor" && (string)s["label"] == F("sensor"))
                        ?? throw new ApiError($"No sensor '{F("sensor")}'.");
                    if ((string)sensor["element-type"] != "sensor") throw new ApiError($"'{F("sensor")}' is not a sensor.");
                    foreach (var other in All(paths["entities"]).Where(e => e["sensors"] is JsonArray a && a.Any(s => (string)s == Ref(sensor))).ToList())
                    {
                        var list = (JsonArray)other["sensors"];
                        list.Remove(list.First(s => (string)s == Ref(sensor)));
                        if (other != o) Raise("updated", other);
                    }
                    if (!(o["sensors"] is JsonArray mine)) o["sensors"] = mine = new JsonArray();
                    mine.Add(Ref(sensor));
                    sensor["entity-attached-to"] = Ref(o);
                    break;
                case "remove-sensors" when entity:
                    var ids = form.Where(p => p.Key == "sensor").Select(p => DecodeId(p.Value)).ToList();
                    var provider = F("provider");
                    if (o["sensors"] is JsonArray held)
                        foreach (var s in held.ToList())
                        {
                            var so = Resolve(s);
                            if (so == null || (ids.Count > 0 && !ids.Contains((string)so["id"]) && !ids.Contains((string)so["label"])) || (provider != null && (string)so["provider"] != provider)) continue;
                            held.Remove(s);
                            so.Remove("entity-attached-to");
                        }
                    break;
                default:
                    throw new ApiError($"Unknown operation '{verb}' on {et}.", 404);
            }
            Raise("updated", o);
            return verb;
        }

        static JsonNode Num(string s) => decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : (JsonNode)null;

        public static string Now() => DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);

        #endregion
    }
}
