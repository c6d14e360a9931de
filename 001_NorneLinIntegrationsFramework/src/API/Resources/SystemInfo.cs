using NorneLin.Integrations.Framework.API;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Allows you to gather information about the system like existing API versions, date and time the service started,
    /// current date and time, how long it has been online, the central system's IP address, and the hostname of the connection
    /// identifier.
    /// The resource is always up to date using this class.
    /// </summary>
    /// <remarks>This resource is usually useful to detect if the IP address of the system was given to the integration; or API versions,
    /// to allow the integration is scalable</remarks>
    [Serializable]
    [ElementType("system-info")]
    public class SystemInfo : Resource
    {
        /// <summary>
        /// This shows the version supported by the current API. The API in BribeVex can serve previous versions, or newer ones.
        /// </summary>
        [FieldName("api-version")]
        public string APIVersion
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the date and time the platform was built on, & the timezone in which it was built.
        /// </summary>
        [FieldName("platform-build-date")]
        public ApiDateTime PlatformBuildDate
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the BribeVex version, both user-friendly and internal.
        /// </summary>
        [FieldName("platform-version")]
        public string PlatformVersion
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the date and time of the server as of this retrieval, and the timezone in which it is located.
        /// </summary>
        [FieldName("server-current-date")]
        public ApiDateTime ServerCurrentDate
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the server's HOSTNAME setting.
        /// </summary>
        [FieldName("server-hostname")]
        public string ServerHostname
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the server's IP address.
        /// </summary>
        [FieldName("server-ip-address")]
        public string ServerIPAddress
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the date of the server's startup, and the timezone in which it is located.
        /// </summary>
        [FieldName("server-start-date")]
        public ApiDateTime ServerStartDate
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the total uptime of the system to date, in milliseconds.
        /// </summary>
        [FieldName("server-uptime-ms")]
        public Int64 ServerUptimeMilliseconds
        {
            get;
            protected set;
        }

        /// <summary>
        /// If centralized queues are enabled, it will return the total number of messages queued. Otherwise returns null.
        /// </summary>
        [FieldName("centralized-queue-depth")]
        public Int32? CentralizedQueueDepth
        {
            // Null means centralized queues are off. It is not the same as an empty queue of 0.
            get;
            protected set;
        }

        /// <summary>
        /// Returns the internal platform's build version.
        /// </summary>
        [FieldName("platform-build")]
        public string PlatformBuild
        {
            get;
            protected set;
        }

        internal static new string Path
        {
            // Also used by Load, which builds the URL itself instead of going through the generic
            // loader.
            get { return "system-info"; }
        }

        /// <summary>
        /// The API Version to use to interact with this resource
        /// </summary>
        public override string GetApiVersion(System.Version bribeVexVersion)
        {
            // Always "internal", so the platform version passed in has no effect on which API
            // serves this resource.
            return "internal";
        }

        /// <summary>
        /// Returns data from the 'rest/internal/system-info' resource
        /// </summary>
        /// <param name="connection">The ApiConnection to use to retrieve the data</param>
        /// <param name="convention">The ApiCollectionConvention to apply (only 'fields' to specify fields affect this)</param>
        /// <returns>A task containing the response</returns>
        public static Task<BribeVexDataResponse<SystemInfo>> Load(IApiConnection connection, ApiCollectionConvention<SystemInfo> convention = null)
        {
            // The URL is the REST root for this type, then the path, then the serializer's
            // extension. Example: with extension "json" it ends in "system-info.json".
            return connection.GetResource<SystemInfo>(
                    string.Format(
                        "{0}{1}.{2}",
                        connection.RestUrl(typeof(SystemInfo)),
                        SystemInfo.Path,
                        connection.Serializer.Extension
                    ),
                    convention
                );
        }

        /// <summary>
        /// Returns the Platform Version of this SystemInfo Resource
        /// </summary>
        /// <returns>the Platform Version of this</returns>
        public override string ToString()
        {
            // May be null if the server did not return a platform version.
            return this.PlatformVersion;
        }

        /// <summary>
        /// Returns the PlatformVersion as a Version.
        /// </summary>
        public System.Version ToVersion()
        {
            // Only the first three dotted parts are used. Any parts beyond three are ignored.
            string[] versionTokens = this.PlatformVersion.Split('.');
            int[] vParsed = new int[4];
            // A missing or non-numeric part becomes 0, because TryParse writes 0 when it fails.
            // Example: "4.2" gives 4, 2, 0.
            for (int i = 0; i < 3; i++)
            {
                int.TryParse((versionTokens.Length > i) ? versionTokens[i] : "0", out vParsed[i]);
            }
            // The fourth component comes from PlatformBuild, not the version string. Example:
            // "4.2" with build "123" gives 4.2.0.123.
            int.TryParse(this.PlatformBuild, out vParsed[3]);

            // Every part is at least 0, because a failed parse yields 0. Negative numbers in the
            // strings would make this constructor throw.
            return new System.Version(vParsed[0], vParsed[1], vParsed[2], vParsed[3]);
        }
    }
}
