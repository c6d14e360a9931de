using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BribeVexServer;
using Microsoft.Data.Sqlite;

namespace Locate.Tests.Device
{
    /// <summary>
    /// One start of the device stand-in (stubs/AndroidDevice) as its own process, so Forms statics never leak between
    /// starts. The commands go to its standard input; each `show` answer is kept in Screens.
    /// </summary>
    public sealed class DeviceRun
    {
        internal static readonly string DeviceDll = Path.Combine(Root(), "stubs", "AndroidDevice", "bin",
            new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "AndroidDevice.dll");

        public string Output { get; }
        public string Errors { get; }
        public IReadOnlyList<string> Screens { get; }

        DeviceRun(string output, string errors)
        {
            Output = output;
            Errors = errors;
            Screens = output.Split("> show\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToList();
        }

        public static DeviceRun Start(string data, string[] options, params string[] commands)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var a in new[] { DeviceDll, "--data", data }.Concat(options))
                start.ArgumentList.Add(a);
            using var p = Process.Start(start);
            var output = p.StandardOutput.ReadToEndAsync();
            var errors = p.StandardError.ReadToEndAsync();
            foreach (var c in commands)
                p.StandardInput.WriteLine(c);
            p.StandardInput.Close();
            if (!p.WaitForExit(120_000))
            {
                p.Kill(true);
                throw new TimeoutException("device did not finish: " + output.Result);
            }
            return new DeviceRun(output.Result, errors.Result);
        }

        /// <summary>A first start's way to the list page: server settings, sign-in, then the PIN twice.</summary>
        public static string[] SignIn(string serverUrl, string pin = "1234") =>
            new[] { "type LBI Server " + serverUrl, "tap Continue", "type AuthPageUsernameEntry ann", "type AuthPagePasswordEntry ann123", "tap AuthPageSignInButton" }
                .Concat(Pin(pin)).Concat(Pin(pin)).ToArray();

        public static IEnumerable<string> Pin(string pin) => pin.Select(d => "tap PinPageButton" + d);

        static string Root()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Locate.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }

    /// <summary>The server stand-in, and one first start that signed in (kept so later tests start from a copy of its data).</summary>
    public sealed class DeviceFixture : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "locate-device-tests", Guid.NewGuid().ToString("N"));
        readonly string signedIn;

        public Servers Servers { get; } = Servers.Start(log: _ => { });
        public DeviceRun FirstStart { get; }

        public DeviceFixture()
        {
            signedIn = NewData();
            FirstStart = DeviceRun.Start(signedIn, new string[0], new[] { "show", "type LBI Server " + Servers.ApiUrl, "tap Continue", "show",
                "type AuthPageUsernameEntry ann", "type AuthPagePasswordEntry ann123", "tap AuthPageSignInButton", "show" }
                .Concat(DeviceRun.Pin("1234")).Concat(DeviceRun.Pin("1234")).Concat(new[] { "show", "type ListPageSearchBar pump", "show" }).ToArray());
        }

        public string NewData() => Directory.CreateDirectory(Path.Combine(root, Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>A new data folder holding what the signed-in first start left (PIN 1234).</summary>
        public string SignedInData()
        {
            string copy = NewData();
            foreach (var file in Directory.GetFiles(signedIn, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(copy, Path.GetRelativePath(signedIn, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            return copy;
        }

        /// <summary>Runs SQL on a package's settings.db under the data folder; returns the first column of the first row.</summary>
        public static string Sql(string data, string package, string sql)
        {
            string dir = Directory.CreateDirectory(Path.Combine(data, package, "databases")).FullName;
            using var c = new SqliteConnection("Data Source=" + Path.Combine(dir, "settings.db") + ";Pooling=False");
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = sql;
            return cmd.ExecuteScalar()?.ToString();
        }

        public void Dispose()
        {
            Servers.Dispose();
            try { Directory.Delete(root, true); } catch (IOException) { }
        }
    }
}
