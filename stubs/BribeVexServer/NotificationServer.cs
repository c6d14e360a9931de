// Stand-in for the push-notification server (/push-notifications/*) that the app associates device tokens with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace BribeVexServer
{
    public class NotificationServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Action<string> log;

        /// <summary>Device token -> the fields it was associated with (app-id, platform, staff-id).</summary>
        public Dictionary<string, Dictionary<string, string>> Associations { get; } = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>Unread notification count per "app-id/staff-id"; notification-reset sets it to 0.</summary>
        public Dictionary<string, int> Counts { get; } = new Dictionary<string, int>();

        public NotificationServer(string url, Action<string> log)
        {
            this.log = log;
            listener.Prefixes.Add(url.TrimEnd('/') + "/");
            listener.Start();
            Task.Run(Listen);
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = await listener.GetContextAsync(); }
                catch { return; }
                var body = await new StreamReader(c.Request.InputStream).ReadToEndAsync();
                var form = ApiServer.ParsePairs(body).GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.Last().Value);
                int status = 200;
                string text;
                lock (Associations) text = Answer(c.Request.HttpMethod, c.Request.Url.AbsolutePath, form, ref status);
                log?.Invoke($"push-notifications: {c.Request.HttpMethod} {c.Request.Url.AbsolutePath} {body} -> {status} {text}");
                var bytes = Encoding.UTF8.GetBytes(text);
                c.Response.StatusCode = status;
                c.Response.ContentType = "text/plain";
                try { await c.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length); c.Response.Close(); }
                catch (Exception) { }
            }
        }

        string Answer(string method, string path, Dictionary<string, string> form, ref int status)
        {
            string F(string k) => form.TryGetValue(k, out var v) ? v : null;
            switch ((method, path))
            {
                case ("GET", "/push-notifications/running"):
                    return "running";
                case ("POST", "/push-notifications/associate-token"):
                    if (string.IsNullOrEmpty(F("token")) || string.IsNullOrEmpty(F("staff-id"))) break;
                    Associations[F("token")] = form;
                    Counts.TryAdd(F("app-id") + "/" + F("staff-id"), 0);
                    return "associated";
                case ("POST", "/push-notifications/disassociate-token"):
                    if (string.IsNullOrEmpty(F("token"))) break;
                    return Associations.Remove(F("token")) ? "disassociated" : "not associated";
                case ("POST", "/push-notifications/notification-reset"):
                    if (string.IsNullOrEmpty(F("staff-id"))) break;
                    Counts[F("app-id") + "/" + F("staff-id")] = 0;
                    return "reset";
                default:
                    status = 404;
                    return "not found";
            }
            status = 400;
            return "missing fields";
        }

        public void Dispose() => listener.Close();
    }
}
