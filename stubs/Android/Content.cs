// Stand-in for Android.Content and Android.Content.PM: contexts, content providers and resolver, package manager, restrictions.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using AndroidHost;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    // A context belongs to one installed package: its data, its providers, its restrictions.
    public class Context : Java.Lang.Object
    {
        public const string RestrictionsService = "restrictions";
        internal Package Package { get; set; }
        public string PackageName => Package.Name;
        public PackageManager PackageManager => new PackageManager();
        public ContentResolver ContentResolver => new ContentResolver(this);
        /// <summary>
        /// Any name other than the restrictions service gives null in this stub, unlike Android,
        /// which returns the matching system service for its other names.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == RestrictionsService ? new RestrictionsManager(Package) : null;
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type) { Context = packageContext; Component = type; }
        internal Context Context { get; }
        internal Type Component { get; }
    }

    public class RestrictionsManager : Java.Lang.Object
    {
        readonly Package package;
        internal RestrictionsManager(Package package) { this.package = package; }
        public Bundle ApplicationRestrictions => package.Restrictions;
    }

    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public void Put(string key, string value) => Values[key] = value;
    }

    public static class ContentUris
    {
        public static Uri WithAppendedId(Uri contentUri, long id) => Uri.WithAppendedPath(contentUri, id.ToString());
    }

    // Paths are matched segment by segment: '*' is any one segment, '#' one of digits.
    public class UriMatcher : Java.Lang.Object
    {
        public const int NoMatch = -1;
        readonly int noMatchCode;
        readonly List<(string Authority, string[] Path, int Code)> entries = new List<(string, string[], int)>();
        public UriMatcher(int code) { noMatchCode = code; }
        public void AddURI(string authority, string path, int code) => entries.Add((authority, path.Split('/'), code));

        /// <summary>
        /// An unmatched uri gives the code passed to the constructor, whereas Android returns
        /// NoMatch except for a root uri with no authority. Here '#' also accepts non-ASCII digits,
        /// because char.IsDigit does, while Android accepts only 0 to 9.
        /// </summary>
        public int Match(Uri uri)
        {
            foreach (var e in entries)
            {
                if (e.Authority == uri.Authority && e.Path.Length == uri.PathSegments.Count
                    && e.Path.Zip(uri.PathSegments, (p, s) => p == "*" || p == s || (p == "#" && s.Length > 0 && s.All(char.IsDigit))).All(m => m))
                    return e.Code;
            }
            return noMatchCode;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities) { Authorities = authorities; }
        public string[] Authorities { get; }
        public bool Exported { get; set; }
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
        public Context Context { get; internal set; }
        public abstract bool OnCreate();
        public abstract ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
        public abstract string GetType(Uri uri);
        public abstract Uri Insert(Uri uri, ContentValues values);
        public abstract int Delete(Uri uri, string selection, string[] selectionArgs);
        public abstract int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs);
    }

    // Routes each call by the uri's authority to the provider of whichever installed package owns it.
    public class ContentResolver : Java.Lang.Object
    {
        readonly Context caller;
        internal ContentResolver(Context caller) { this.caller = caller; }

        public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            Host.AcquireProvider(caller, uri.Authority)?.Query(uri, projection, selection, selectionArgs, sortOrder);

        public Uri Insert(Uri url, ContentValues values) =>
            (Host.AcquireProvider(caller, url.Authority) ?? throw new Java.Lang.IllegalArgumentException("Unknown URL " + url)).Insert(url, values);

        /// <summary>
        /// This does nothing in this stub; on Android it notifies the observers registered for the
        /// uri.
        /// </summary>
        public void NotifyChange(Uri uri, ContentObserver observer) { }
    }

    public class CursorLoader : Java.Lang.Object
    {
        readonly Context context;
        readonly Uri uri;
        readonly string[] projection, selectionArgs;
        readonly string selection, sortOrder;

        public CursorLoader(Context context, Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            this.context = context; this.uri = uri; this.projection = projection;
            this.selection = selection; this.selectionArgs = selectionArgs; this.sortOrder = sortOrder;
        }

        // Queries on the calling thread; null when no provider owns the authority.
        public virtual Java.Lang.Object LoadInBackground() =>
            (Java.Lang.Object)context.ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder);
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags { Providers = 8 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum SignatureResult { Match = 0, NoMatch = -3, UnknownPackage = -4 }

    public class ProviderInfo : Java.Lang.Object
    {
        public string Authority { get; set; }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public ProviderInfo[] Providers { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal PackageManager() { }

        public IList<PackageInfo> GetInstalledPackages(PackageInfoFlags flags) => Host.Packages.Select(p => Info(p, flags)).ToList();

        /// <summary>
        /// A missing package throws a plain Java.Lang.Exception here, while Android throws
        /// PackageManager.NameNotFoundException, so a catch written for that type does not see it.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            Info(Host.Packages.FirstOrDefault(p => p.Name == packageName) ?? throw new Java.Lang.Exception("Package not found: " + packageName), flags);

        // Match when both packages are installed and signed with the same key.
        public SignatureResult CheckSignatures(string pkg1, string pkg2)
        {
            var signers = new[] { pkg1, pkg2 }.Select(n => Host.Packages.FirstOrDefault(p => p.Name == n)?.Signer).ToArray();
            return signers.Contains(null) ? SignatureResult.UnknownPackage : signers[0] == signers[1] ? SignatureResult.Match : SignatureResult.NoMatch;
        }

        // Providers are listed only when asked for, and stay null for a package without any.
        static PackageInfo Info(Package p, PackageInfoFlags flags) => new PackageInfo
        {
            PackageName = p.Name,
            VersionName = p.VersionName, VersionCode = p.VersionCode,
            Providers = flags.HasFlag(PackageInfoFlags.Providers) && p.Providers.Count > 0
                ? p.Providers.Select(r => new ProviderInfo { Authority = r.Authority }).ToArray()
                : null
        };
    }
}
