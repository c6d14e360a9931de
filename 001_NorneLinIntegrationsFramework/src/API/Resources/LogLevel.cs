/*
 * Represents a logging level on an internal API and lets callers fetch a level by id or post a
 * message at that level. Each Load method passes its fixed level id to the inherited Load. The
 * static properties build unsaved instances with matching ids. LogMessage uses the instance's Id
 * to form the target URL.
 */
using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("log-level")]
    public class LogLevel : Resource
    {
        #region Constructors

        /// <summary>
        /// Protected, so outside code gets instances only from the static properties or the Load
        /// methods.
        /// </summary>
        protected LogLevel() : base() { }

        #endregion Constructors

        #region Properties - Serializable

        [FieldName("name")]
        public string Name { get; protected set; }

        #endregion Properties - Serializable

        #region URL Properties

        internal static string Path
        {
            get
            {
                return "logger";
            }
        }

        #endregion URL Properties

        #region Methods - API Version

        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }

        #endregion Methods - API Version



        #region Static Methods

        /// <summary>
        /// Each of these five methods forwards its own level id string and the optional convention
        /// to the inherited Load, under the logger route named in its ApiMethod attribute.
        /// </summary>
        [ApiMethod("/api/internal/rest/logger/debug", ApiRequestType.Get)]
        public static async Task<BribeVexDataResponse<LogLevel>> LoadDebug(IApiConnection connection, ApiCollectionConvention<LogLevel> convention = null)
        {
            return await Load(connection, "debug", convention);
        }

        [ApiMethod("/api/internal/rest/logger/error", ApiRequestType.Get)]
        public static async Task<BribeVexDataResponse<LogLevel>> LoadError(IApiConnection connection, ApiCollectionConvention<LogLevel> convention = null)
        {
            return await Load(connection, "error", convention);
        }

        [ApiMethod("/api/internal/rest/logger/fatal", ApiRequestType.Get)]
        public static async Task<BribeVexDataResponse<LogLevel>> LoadFatal(IApiConnection connection, ApiCollectionConvention<LogLevel> convention = null)
        {
            return await Load(connection, "fatal", convention);
        }

        [ApiMethod("/api/internal/rest/logger/info", ApiRequestType.Get)]
        public static async Task<BribeVexDataResponse<LogLevel>> LoadInfo(IApiConnection connection, ApiCollectionConvention<LogLevel> convention = null)
        {
            return await Load(connection, "info", convention);
        }

        [ApiMethod("/api/internal/rest/logger/warn", ApiRequestType.Get)]
        public static async Task<BribeVexDataResponse<LogLevel>> LoadWarn(IApiConnection connection, ApiCollectionConvention<LogLevel> convention = null)
        {
            return await Load(connection, "warn", convention);
        }

        #endregion Static Methods

        #region Static Properties

        /// <summary>
        /// Each getter builds a new object on every read, so two reads of Debug return different
        /// references; compare levels by Id rather than by reference. The object initializer can
        /// set Name because the code runs inside the class.
        /// </summary>
        public static LogLevel Debug { get { return new LogLevel { Id = "debug", Name = "Debug" }; } }

        public static LogLevel Error { get { return new LogLevel { Id = "error", Name = "Error" }; } }

        public static LogLevel Fatal { get { return new LogLevel { Id = "fatal", Name = "Fatal" }; } }

        public static LogLevel Info { get { return new LogLevel { Id = "info", Name = "Info" }; } }

        public static LogLevel Warn { get { return new LogLevel { Id = "warn", Name = "Warn" }; } }

        #endregion Static Properties

        #region Methods - Instance Methods


        /// <summary>
        /// Posts to this level's by-id URL with the serializer's extension appended after a dot.
        /// The body is a single form field, message, escaped; a null message is sent as an empty
        /// value.
        /// </summary>
        public async Task<BribeVexResponse> LogMessage(IApiConnection connection, string message)
        {
            return await connection.Post($"{connection.CreateByIdUrl<LogLevel>(Id)}.{connection.Serializer.Extension}", $"message={System.Uri.EscapeDataString(message ?? string.Empty)}", 0);
        }

        #endregion Methods - Instance Methods

        #region "To-String" Methods

        public override string ToString()
        {
            return Name;
        }

        #endregion "To-String" Methods
    }
}
