// Stand-in for the BribeVex server host: starts the API server and the push-notification server on loopback.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BribeVexServer
{
    /// <summary>Both servers; ports given as 0 are replaced with free loopback ports.</summary>
    public class Servers : IDisposable
    {
        public string ApiUrl { get; }
        public string NotificationUrl { get; }
        public Store Store { get; }
        public ApiServer Api { get; }
        public NotificationServer Notifications { get; }

        public static Servers Start(string apiUrl = "http://127.0.0.1:0", string notificationUrl = "http://127.0.0.1:0", string seedFile = null, Action<string> log = null)
            => new Servers(apiUrl, notificationUrl, seedFile, log);

        Servers(string apiUrl, string notificationUrl, string seedFile, Action<string> log)
        {
            Store = new Store(seedFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            ApiUrl = FreePort(apiUrl);
            Api = new ApiServer(ApiUrl, Store, log);
            NotificationUrl = FreePort(notificationUrl);
            Notifications = new NotificationServer(NotificationUrl, log ?? Console.WriteLine);
        }

        static string FreePort(string url)
        {
            var u = new Uri(url);
            if (u.Port != 0) return url.TrimEnd('/');
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return $"{u.Scheme}://{u.Host}:{port}";
        }

        public void Dispose()
        {
            Api.Dispose();
            Notifications.Dispose();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string Arg(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }
            using var servers = Servers.Start(Arg("--urls", "http://127.0.0.1:5080"), Arg("--notification-urls", "http://127.0.0.1:9999"), Arg("--seed", null), Console.WriteLine);
            Console.WriteLine($"BribeVex API server stand-in on {servers.ApiUrl} (logins: ann/ann123, nick/nick123)");
            Console.WriteLine($"Push-notification server stand-in on {servers.NotificationUrl}");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
        }
    }
}
