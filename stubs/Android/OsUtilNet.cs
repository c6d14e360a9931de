// Stand-in for Android.OS (Bundle), Android.Util (Log) and Android.Net (Uri) as the Locate head calls them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v : null;
        public void PutString(string key, string value) => values[key] = value;
    }

    public class PersistableBundle : Java.Lang.Object { }
}

namespace Android.Util
{
    // Logcat lines go to standard error so the device's standard output stays the screen.
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string format, params object[] args) => Write("W", tag, string.Format(format, args));
        /// <summary>
        /// Always returns 0, where Android's Log methods return the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg) { Console.Error.WriteLine(level + "/" + tag + ": " + msg); return 0; }
    }
}

namespace Android.Net
{
    // A hierarchical content://authority/seg/seg uri; segments are kept decoded and encoded when printed.
    public class Uri : Java.Lang.Object
    {
        readonly List<string> segments;

        Uri(string scheme, string authority, IEnumerable<string> segments)
        {
            Scheme = scheme;
            Authority = authority;
            this.segments = segments.ToList();
        }

        public string Scheme { get; }
        public string Authority { get; }
        public IList<string> PathSegments => segments.AsReadOnly();
        public string LastPathSegment => segments.LastOrDefault();
        /// <summary>
        /// Gives the encoded path here; in Android, Path is decoded and EncodedPath is the encoded
        /// form.
        /// </summary>
        public string Path => "/" + string.Join("/", segments.Select(System.Uri.EscapeDataString));

        public static Uri Parse(string text)
        {
            int s = text.IndexOf("://", StringComparison.Ordinal);
            string rest = text.Substring(s + 3);
            int slash = rest.IndexOf('/');
            string authority = slash < 0 ? rest : rest.Substring(0, slash);
            var segs = slash < 0 ? new string[0] : rest.Substring(slash + 1).Split('/', StringSplitOptions.RemoveEmptyEntries);
            // A text without "://" throws ArgumentOutOfRangeException here, where Android's
            // Uri.Parse accepts any string.
            return new Uri(text.Substring(0, s), authority, segs.Select(System.Uri.UnescapeDataString));
        }

        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) =>
            new Uri(baseUri.Scheme, baseUri.Authority, baseUri.segments.Append(pathSegment));

        public override string ToString() => Scheme + "://" + Authority + (segments.Count > 0 ? Path : "");

        public class Builder
        {
            string scheme, authority;
            readonly List<string> segs = new List<string>();
            public Builder Scheme(string value) { scheme = value; return this; }
            public Builder Authority(string value) { authority = value; return this; }
            public Builder AppendPath(string value) { segs.Add(value); return this; }
            public Uri Build() => new Uri(scheme, authority, segs);
        }
    }
}
