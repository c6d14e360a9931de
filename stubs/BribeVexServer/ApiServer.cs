// Stand-in for the BribeVex REST API server (/api/{version}/rest/...): auth, resources, binary data and event queues.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Form = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>;

namespace BribeVexServer
{
    public class ApiServer : IDisposable
    {
        class EventQueue
        {
            public string Id, Select;
            public List<string> Filters = new List<string>(), Codes = new List<string>();
            public int LongPolling, Timeout, Polls;
            public bool LongIds, Closed;
            public DateTime Seen = DateTime.UtcNow;
            public List<JsonObject> Pending = new List<JsonObject>();
            public TaskCompletionSource<bool> Signal;
        }

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        class Reply
        {
            public int Status = 200;
            public byte[] Body;
            public string Type = "application/json";
            public Reply(JsonNode json, int status = 200) { Body = Encoding.UTF8.GetBytes(json.ToJsonString(Options)); Status = status; }
            public Reply(byte[] body, string type) { Body = body; Type = type; }
        }

        readonly HttpListener listener = new HttpListener();
        readonly Store store;
        readonly Action<string> log;
        readonly Dictionary<string, EventQueue> queues = new Dictionary<string, EventQueue>();
        readonly DateTimeOffset started = DateTimeOffset.Now;
        int queueCount;

        public ApiServer(string url, Store store, Action<string> log = null)
        {
            this.store = store;
            this.log = log;
            store.Changed += Raise;
            listener.Prefixes.Add(url.TrimEnd('/') + "/");
            listener.Start();
            Task.Run(Listen);
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        async Task Handle(HttpListenerContext c)
        {
            Reply reply;
            try { reply = await Route(c.Request); }
            catch (ApiError e) { reply = new Reply(new JsonObject { ["message"] = e.Message }, e.Status); }
            catch (Exception e) { reply = new Reply(new JsonObject { ["message"] = e.Message }, 500); }
            log?.Invoke($"{c.Request.HttpMethod} {c.Request.RawUrl} {reply.Status}");
            try
            {
                c.Response.StatusCode = reply.Status;
                if (reply.Status == 401) c.Response.AddHeader("WWW-Authenticate", "Basic realm=\"BribeVex\"");
                c.Response.ContentType = reply.Type;
                c.Response.ContentLength64 = reply.Body.Length;
                await c.Response.OutputStream.WriteAsync(reply.Body, 0, reply.Body.Length);
                c.Response.Close();
            }
            catch (Exception) { }
        }

        /// <summary>Query strings arrive unencoded (spaces, quotes); keys may repeat.</summary>
        public static Form ParsePairs(string s)
        {
            var form = new Form();
            foreach (var part in (s ?? "").Split('&').Where(p => p.Length > 0))
            {
                var i = part.IndexOf('=');
                form.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(i < 0 ? part : part.Substring(0, i)), i < 0 ? "" : WebUtility.UrlDecode(part.Substring(i + 1))));
            }
            return form;
        }

        static string Get(Form f, string key) => f.LastOrDefault(p => p.Key == key).Value;

        async Task<Reply> Route(HttpListenerRequest req)
        {
            var raw = req.RawUrl;
            var q = raw.IndexOf('?');
            var query = ParsePairs(q < 0 ? "" : raw.Substring(q + 1));
            var m = Regex.Match(Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q)), "^/api/[^/]+/rest/(.+?)(\\.(json|data))?$");
            if (!m.Success) throw new ApiError("Not found", 404);
            var segs = m.Groups[1].Value.Split('/');
            var isData = m.Groups[3].Value == "data";
            var form = new Form();
            byte[] file = null;
            if (req.HttpMethod == "POST")
            {
                var body = new MemoryStream();
                await req.InputStream.CopyToAsync(body);
                var boundary = Regex.Match(req.ContentType ?? "", "boundary=\"?([^\";]+)\"?");
                if (boundary.Success) file = Multipart(body.ToArray(), boundary.Groups[1].Value, form);
                else form = ParsePairs(Encoding.UTF8.GetString(body.ToArray()));
            }
            var longIds = Get(query, "id-encoding") == "long" || Get(form, "id-encoding") == "long";

            var caller = Caller(req.Headers["Authorization"]);
            if (segs[0] == "system-info" && segs.Length == 1 && req.HttpMethod == "GET" && (caller != null || req.Headers["Authorization"] == null))
                return new Reply(SystemInfo());
            if (caller == null) return new Reply(new JsonObject { ["message"] = "Authentication required" }, 401);
            if (segs[0] == "events" && segs.Length > 1 && segs[1] == "queue") return await Queue(req.HttpMethod, segs, query.Concat(form).ToList(), longIds);
            lock (store) return Resource(req.HttpMethod, segs, query, form, file, caller, longIds, isData);
        }

        /// <summary>HTTP Basic against the seeded logins; the login's staff, or null.</summary>
        JsonObject Caller(string header)
        {
            if (header == null || !header.StartsWith("Basic ")) return null;
            string pair;
            try { pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())); }
            catch (FormatException) { return null; }
            var i = pair.IndexOf(':');
            if (i < 0) return null;
            lock (store)
            {
                var login = store.All(new List<string> { "login" }).FirstOrDefault(l => (string)l["username"] == pair.Substring(0, i) && (string)l["password"] == pair.Substring(i + 1));
                return login == null ? null : store.Resolve(login["staff"]) ?? login;
            }
        }

        JsonObject SystemInfo() => new JsonObject
        {
            ["element-type"] = "system-info", ["uri"] = "/api/internal/rest/system-info", ["api-version"] = "2.0",
            ["platform-version"] = "5.5.0", ["platform-build"] = "100", ["server-hostname"] = Dns.GetHostName(),
            ["server-start-date"] = started.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz"), ["server-current-date"] = Store.Now(),
            ["server-uptime-ms"] = (long)(DateTimeOffset.Now - started).TotalMilliseconds
        };

        JsonObject WriteResult(JsonObject o, string message, bool longIds)
        {
            var r = store.Stub(o, longIds);
            r["message"] = message;
            r["provider"] = "bribevex";
            return new JsonObject { ["updated-resources"] = new JsonArray(r) };
        }

        Reply Resource(string method, string[] segs, Form query, Form form, byte[] file, JsonObject caller, bool longIds, bool isData)
        {
            var kinds = store.KindsOf(segs[0]) ?? throw new ApiError($"Unknown resource '{segs[0]}'", 404);
            if (method == "GET" && segs.Length == 1) return List(kinds, query, longIds, null);
            if (method == "GET" && segs.Length == 3 && segs[0] == "alerts" && segs[1] == "my" && segs[2] == "open")
                return List(kinds, query, longIds, a => a["closed"] == null);
            if (method == "POST" && segs.Length == 1)
            {
                if (kinds.Count != 1) throw new ApiError($"Cannot create in '{segs[0]}'; post to the concrete type's collection.");
                var created = store.Create(kinds[0], form, kinds[0] == "binary-data" ? file ?? Array.Empty<byte>() : null);
                return new Reply(WriteResult(created, "created", longIds));
            }
            int next = 2;
            JsonObject target;
            if (segs[1] == "by-request") target = kinds.Contains((string)caller["element-type"]) ? caller : null;
            else if (segs[1] == "by-key" && segs.Length > 3)
            {
                next = 4;
                target = store.All(kinds).FirstOrDefault(o => Store.Text(store.Field(o, segs[2])) == segs[3] || (string)o["external-references"]?[segs[2]] == segs[3]);
            }
            else target = store.Get(segs[1]);
            if (target == null || !kinds.Contains((string)target["element-type"])) throw new ApiError($"No {segs[0]} '{string.Join("/", segs.Skip(1).Take(next - 1))}'", 404);
            var verb = string.Join("/", segs.Skip(next));
            if (method == "GET")
            {
                if (verb != "") throw new ApiError("Not found", 404);
                if (isData) return new Reply(store.Data((string)target["id"]) ?? throw new ApiError("No data", 404), (string)target["mime-type"] ?? "application/octet-stream");
                return new Reply(store.Project(target, Store.ParseSelect(Get(query, "select")), longIds));
            }
            if (verb == "") { store.Update(target, form); verb = "updated"; }
            else verb = store.Verb(target, verb, form, caller);
            return new Reply(WriteResult(target, verb, longIds));
        }

        Reply List(List<string> kinds, Form query, bool longIds, Func<JsonObject, bool> where)
        {
            var filters = query.Where(p => p.Key == "filter").Select(p => p.Value).ToList();
            IEnumerable<JsonObject> items = store.All(kinds).Where(o => where == null || where(o));
            if (!filters.Any(f => f.Contains("resource-state"))) items = items.Where(o => (string)o["resource-state"] == "#active");
            items = items.Where(o => filters.All(f => store.Match(o, f))).ToList();
            items = store.Sort(items, string.Join(",", query.Where(p => p.Key == "sort").Select(p => p.Value)));
            var all = items.ToList();
            int first = int.TryParse(Get(query, "first-result"), out var f1) && f1 > 0 ? f1 : 0;
            int limit = int.TryParse(Get(query, "limit"), out var l1) ? l1 : 1000;
            var select = Get(query, "select")?.Trim();
            var sel = Store.ParseSelect(select);
            var countOnly = select == "totalCount" || select == "total-count";
            var page = countOnly ? new List<JsonObject>() : all.Skip(first).Take(limit < 0 ? int.MaxValue : limit);
            return new Reply(new JsonObject
            {
                ["first-result"] = first, ["limit"] = limit < 0 ? Math.Max(all.Count, 1) : limit, ["total-count"] = all.Count,
                ["values"] = new JsonArray(page.Select(o => (JsonNode)store.Project(o, sel, longIds)).ToArray())
            });
        }

        /// <summary>Splits a multipart body: text parts go to form, the file part's bytes are returned.</summary>
        static byte[] Multipart(byte[] body, string boundary, Form form)
        {
            byte[] file = null;
            var delim = Encoding.ASCII.GetBytes("--" + boundary);
            var text = Encoding.Latin1.GetString(body);
            var d = Encoding.Latin1.GetString(delim);
            int pos = text.IndexOf(d);
            while (pos >= 0)
            {
                int start = pos + d.Length;
                int end = text.IndexOf(d, start);
                if (end < 0) break;
                var part = text.Substring(start, end - start);
                int h = part.IndexOf("\r\n\r\n");
                if (h >= 0)
                {
                    var headers = part.Substring(0, h);
                    var content = part.Substring(h + 4);
                    if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                    var name = Regex.Match(headers, "[; ]name=\"?([^\";\r\n]+)\"?").Groups[1].Value;
                    var bytes = Encoding.Latin1.GetBytes(content);
                    if (headers.Contains("filename") || name == "data") file = bytes;
                    else form.Add(new KeyValuePair<string, string>(name, Encoding.UTF8.GetString(bytes)));
                }
                pos = end;
            }
            return file;
        }

        #region event queues

        bool Alive(EventQueue q) => !q.Closed && (q.Polls > 0 || (DateTime.UtcNow - q.Seen).TotalSeconds <= q.Timeout);

        bool Wanted(EventQueue q, JsonObject o) =>
            q.Filters.Any(f => store.Match(o, f)) || q.Codes.Contains((string)o["element-type"]);

        /// <summary>Every write reaches the live queues whose filter (or code) matches the resource.</summary>
        void Raise(string type, JsonObject o)
        {
            foreach (var q in queues.Values.Where(q => Alive(q) && Wanted(q, o)))
            {
                q.Pending.Add(new JsonObject
                {
                    ["element-type"] = "event", ["provider"] = "bribevex", ["event-type"] = type, ["date"] = Store.Now(),
                    ["resource"] = store.Project(o, Store.ParseSelect(q.Select), q.LongIds)
                });
                q.Signal?.TrySetResult(true);
            }
        }

        async Task<Reply> Queue(string method, string[] segs, Form form, bool longIds)
        {
            EventQueue q;
            bool wait;
            lock (store)
            {
                foreach (var dead in queues.Values.Where(x => !Alive(x)).ToList()) queues.Remove(dead.Id);
                if (segs.Length == 2 && method == "POST")
                {
                    q = new EventQueue
                    {
                        Id = (++queueCount).ToString(), Select = Get(form, "select"), LongIds = longIds,
                        LongPolling = int.TryParse(Get(form, "long-polling-seconds"), out var lp) ? lp : 15,
                        Timeout = int.TryParse(Get(form, "timeout-seconds"), out var to) ? to : 60
                    };
                    if (q.LongPolling < 0 || q.Timeout <= 0) throw new ApiError("long-polling-seconds and timeout-seconds must be positive.");
                    var filter = Get(form, "filter") ?? "*";
                    var code = Get(form, "code");
                    if (!string.IsNullOrEmpty(code)) q.Codes.Add(code);
                    if (string.IsNullOrEmpty(code) || filter != "*") q.Filters.Add(filter);
                    store.Match(new JsonObject(), filter);
                    queues[q.Id] = q;
                    return new Reply(QueueResult(q, "created"));
                }
                if (segs.Length < 3 || !queues.TryGetValue(segs[2], out q)) throw new ApiError($"No event queue '{(segs.Length > 2 ? segs[2] : "")}'", 404);
                if (method == "POST" && segs.Length == 4)
                {
                    var value = Get(form, segs[3].EndsWith("code") ? "code" : "filter");
                    switch (segs[3])
                    {
                        case "add-filter": store.Match(new JsonObject(), value); q.Filters.Add(value); break;
                        case "remove-filter": q.Filters.Remove(value); break;
                        case "add-code": q.Codes.Add(value); break;
                        case "remove-code": q.Codes.Remove(value); break;
                        case "close": q.Closed = true; queues.Remove(q.Id); q.Signal?.TrySetResult(true); break;
                        default: throw new ApiError($"Unknown operation '{segs[3]}'", 404);
                    }
                    return new Reply(QueueResult(q, segs[3]));
                }
                if (method != "GET" || segs.Length != 3) throw new ApiError("Not found", 404);
                q.Polls++;
                wait = q.Pending.Count == 0;
                if (wait) q.Signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }
            if (wait) await Task.WhenAny(q.Signal.Task, Task.Delay(q.LongPolling * 1000));
            lock (store)
            {
                q.Polls--;
                q.Seen = DateTime.UtcNow;
                if (q.Closed) throw new ApiError($"Event queue '{q.Id}' is closed", 404);
                var events = new JsonArray(q.Pending.ToArray());
                q.Pending.Clear();
                return new Reply(new JsonObject { ["values"] = events });
            }
        }

        static JsonObject QueueResult(EventQueue q, string message) => new JsonObject
        {
            ["updated-resources"] = new JsonArray(new JsonObject
            {
                ["element-type"] = "event-queue", ["id"] = q.Id, ["uri"] = $"/api/2.0/rest/events/queue/{q.Id}", ["message"] = message, ["provider"] = "bribevex"
            })
        };

        #endregion

        public void Dispose()
        {
            lock (store)
            {
                store.Changed -= Raise;
                foreach (var q in queues.Values) { q.Closed = true; q.Signal?.TrySetResult(true); }
            }
            listener.Close();
        }
    }
}
