// Stand-in for an Android phone: installs the app from its manifest, launches it, and runs its UI thread while taking commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using AndroidHost;

namespace AndroidDevice
{
    public static class Program
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public static int Main(string[] args)
        {
            string script = null;
            var restrictions = new List<string>();
            var siblings = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": Host.DataRoot = Path.GetFullPath(args[i + 1]); break;
                    case "--restriction": restrictions.Add(args[i + 1]); break;
                    case "--script": script = args[i + 1]; break;
                    case "--sibling": siblings.Add(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }

            var app = Install(AppContext.BaseDirectory, "Mobile.Locate.Droid", restrictions);
            if (app == null)
                return 2;
            // Another installed NorneLin app sharing its settings: package P exports the provider P.SettingsProvider.
            foreach (var name in siblings)
                Host.Install(new Package(name, "1.0", 1)).Providers.Add(
                    new ProviderRecord { Authority = name + ".SettingsProvider", Type = typeof(SiblingSettingsProvider), Exported = true });

            var screen = new Screen();
            Host.Looper.UnhandledException = e =>
            {
                Console.Error.WriteLine(e);
                Console.WriteLine("?? unhandled " + e.GetType().Name + ": " + e.Message);
            };
            Host.Looper.Post(() => Host.Launch(app));
            var commands = new Thread(() =>
            {
                try { screen.RunCommands(Lines(script)); }
                finally { Host.Looper.Quit(); }
            });
            commands.Start();
            Host.Looper.Run();
            return 0;
        }

        // The package from Properties/AndroidManifest.xml; managed restrictions must be keys its app_restrictions declares.
        static Package Install(string dir, string assemblyName, List<string> restrictions)
        {
            var manifest = XDocument.Load(Path.Combine(dir, "Properties", "AndroidManifest.xml")).Root;
            var package = new Package((string)manifest.Attribute("package"), (string)manifest.Attribute(android + "versionName"),
                (int)manifest.Attribute(android + "versionCode")) { Assembly = Assembly.Load(assemblyName) };
            string resource = manifest.Descendants("meta-data")
                .FirstOrDefault(m => (string)m.Attribute(android + "name") == "android.content.APP_RESTRICTIONS")?.Attribute(android + "resource")?.Value;
            var declared = resource == null ? new List<string>()
                : XDocument.Load(Path.Combine(dir, "Resources", "xml", resource.Substring("@xml/".Length) + ".xml")).Root
                    .Elements("restriction").Select(r => (string)r.Attribute(android + "key")).ToList();
            // Unlike Android, where a policy app may set any keys, a restriction whose key the app
            // does not declare stops the install here; every value is also stored as a string
            // whatever type the app declares, where a policy app sets typed values such as
            // booleans and integers.
            foreach (var r in restrictions)
            {
                int eq = r.IndexOf('=');
                if (eq < 0 || !declared.Contains(r.Substring(0, eq)))
                {
                    Console.Error.WriteLine("restriction " + r + " is not one the app declares: " + string.Join(", ", declared));
                    return null;
                }
                package.Restrictions.PutString(r.Substring(0, eq), r.Substring(eq + 1));
            }
            return Host.Install(package);
        }

        // Commands from the script file, then from standard input until it ends.
        static IEnumerable<string> Lines(string script)
        {
            if (script != null)
                foreach (var line in File.ReadLines(script))
                    yield return line;
            string input;
            while ((input = Console.In.ReadLine()) != null)
                yield return input;
        }
    }
}
