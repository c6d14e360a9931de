// Stand-in for the Android system under an app: the UI thread's looper, installed packages, provider routing, the activity stack.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidHost
{
    // The UI thread: one queue run by Run(); async void methods started on it are counted as Operations.
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        Thread thread;
        int running, operations;

        public bool IsCurrentThread => Thread.CurrentThread == thread;
        public int Pending => queue.Count + running;
        public int Operations => operations;
        public Action<Exception> UnhandledException { get; set; } = e => Console.Error.WriteLine(e);

        public void Post(Action action) { try { queue.Add(action); } catch (InvalidOperationException) { } }
        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        public override SynchronizationContext CreateCopy() => this;

        // Runs the callback on the UI thread and waits for it; its exception is rethrown to the caller.
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread) { d(state); return; }
            if (queue.IsAddingCompleted) return;
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { d(state); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } finally { done.Set(); } });
            done.Wait();
            error?.Throw();
        }

        public void Send(Action action) => Send(_ => action(), null);

        public void Run()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                running = 1;
                // The exception goes to UnhandledException and the loop carries on, whereas on
                // Android an uncaught exception on the main thread ends the process.
                try { action(); } catch (Exception e) { UnhandledException(e); } finally { running = 0; }
            }
        }

        public void Quit() => queue.CompleteAdding();
    }

    public class ProviderRecord
    {
        public string Authority { get; set; }
        public Type Type { get; set; }
        public bool Exported { get; set; }
    }

    public class Package
    {
        internal readonly Dictionary<string, ContentProvider> Running = new Dictionary<string, ContentProvider>();

        public Package(string name, string versionName, int versionCode)
        {
            Name = name; VersionName = versionName; VersionCode = versionCode;
            Context = new Android.App.Application { Package = this };
        }

        public string Name { get; }
        public string VersionName { get; }
        public int VersionCode { get; }
        public Assembly Assembly { get; set; }
        // The key the package is signed with; this device installs every package with its debug key.
        public string Signer { get; set; } = "debug";
        public List<ProviderRecord> Providers { get; } = new List<ProviderRecord>();
        public Bundle Restrictions { get; } = new Bundle();
        public Context Context { get; }
    }

    public static class Host
    {
        static readonly List<Activity> stack = new List<Activity>();
        public static readonly Looper Looper = new Looper();
        public static readonly List<Package> Packages = new List<Package>();
        public static string DataRoot { get; set; } = Path.Combine(Path.GetTempPath(), "android-device");
        public static Activity CurrentActivity { get { lock (stack) return stack.LastOrDefault(); } }

        public static string DataDir(Package package) => Path.Combine(DataRoot, package.Name);

        // Registers the package and the [ContentProvider] classes of its assembly.
        public static Package Install(Package package)
        {
            if (package.Assembly != null)
                foreach (var type in package.Assembly.GetTypes())
                    foreach (var attr in type.GetCustomAttributes<ContentProviderAttribute>())
                        foreach (var authority in attr.Authorities)
                            package.Providers.Add(new ProviderRecord { Authority = authority, Type = type, Exported = attr.Exported });
            lock (Packages) Packages.Add(package);
            return package;
        }

        // The owner's provider, created on first use; a foreign caller may only reach an exported one.
        internal static ContentProvider AcquireProvider(Context caller, string authority)
        {
            lock (Packages)
            {
                foreach (var p in Packages)
                    foreach (var r in p.Providers.Where(r => r.Authority == authority))
                    {
                        // Only the owning package reaches an unexported provider here; Android
                        // also lets apps that share its user id reach it.
                        if (p != caller.Package && !r.Exported)
                            throw new Java.Lang.SecurityException("Permission Denial: opening provider " + r.Type.FullName + " from " + caller.PackageName + " that is not exported");
                        return Provider(p, r);
                    }
            }
            return null;
        }

        static ContentProvider Provider(Package p, ProviderRecord r)
        {
            if (!p.Running.TryGetValue(r.Authority, out var provider))
            {
                provider = (ContentProvider)Activator.CreateInstance(r.Type);
                provider.Context = p.Context;
                p.Running[r.Authority] = provider;
                // OnCreate runs on the thread that calls Launch or AcquireProvider, not on the UI
                // thread where Android runs a provider's onCreate.
                provider.OnCreate();
            }
            return provider;
        }

        // Starts the app's process: its providers first, then the MainLauncher activity on the UI thread.
        public static void Launch(Package package)
        {
            Android.App.Application.Context = package.Context;
            lock (Packages)
                foreach (var r in package.Providers)
                    Provider(package, r);
            var main = package.Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            StartActivity(new Intent(package.Context, main));
        }

        // From any thread: the new activity is created and resumed on the UI thread, then the old one is stopped (destroyed if NoHistory).
        internal static void StartActivity(Intent intent) => Looper.Post(() =>
        {
            var previous = CurrentActivity;
            previous?.Pause();
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Package = intent.Context.Package;
            lock (stack) stack.Add(activity);
            activity.Create();
            activity.Start();
            activity.Resume();
            Console.Error.WriteLine("I/ActivityManager: Displayed " + activity.PackageName + "/." + activity.GetType().Name);
            if (previous == null)
                return;
            previous.Stop();
            if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Remove(previous);
        });

        internal static void Finish(Activity activity) => Looper.Post(() =>
        {
            bool top = activity == CurrentActivity;
            if (top) activity.Pause();
            lock (stack) stack.Remove(activity);
            // The activity below only gets Start and Resume here; Android first calls onRestart on
            // a stopped activity.
            if (top && CurrentActivity is Activity below) { below.Start(); below.Resume(); }
            activity.Stop();
            activity.Destroy();
        });

        static void Remove(Activity activity)
        {
            lock (stack) stack.Remove(activity);
            activity.Destroy();
        }

        // The hardware back key; call on the UI thread.
        public static void PressBack() => CurrentActivity?.OnBackPressed();
    }
}
