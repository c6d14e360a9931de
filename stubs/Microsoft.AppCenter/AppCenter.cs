// Stand-in for Microsoft.AppCenter Analytics and Crashes: events and errors are kept in memory and logged to stderr.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenterLog
    {
        public static readonly List<string> Entries = new List<string>();

        internal static void Write(string line)
        {
            lock (Entries)
                Entries.Add(line);
            Console.Error.WriteLine("[AppCenter] " + line);
        }

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null || properties.Count == 0 ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) => AppCenterLog.Write("event " + name + AppCenterLog.Format(properties));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog { }

    public static class Crashes
    {
        /// <summary>
        /// The attachments argument is ignored here, whereas App Center uploads attachments with
        /// the error report.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments) =>
            AppCenterLog.Write("error " + exception?.GetType().Name + ": " + exception?.Message + AppCenterLog.Format(properties));
    }
}
