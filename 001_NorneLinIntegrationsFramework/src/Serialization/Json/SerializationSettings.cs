/*
 * Builds one JsonSerializerSettings with the framework's ContractResolver, reference loops skipped
 * rather than thrown, and serialization errors logged as warnings and then marked handled.
 */
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.Serialization.Json
{
    public class SerializationSettings
    {
        private readonly ILogger m_logger;

        public JsonSerializerSettings JsonSerializerSettings { get; private set; }

        public SerializationSettings(ILogger logger = null)
        {
            if (logger == null)
            {
                // EmptyLogger stands in when no logger is given, so HandleSerializationError can
                // always call m_logger.
                logger = new EmptyLogger();
            }

            m_logger = logger;

            JsonSerializerSettings = new JsonSerializerSettings();
            var resolver = new ContractResolver();
            JsonSerializerSettings.ContractResolver = resolver;
            JsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            JsonSerializerSettings.Error = HandleSerializationError;
        }

        void HandleSerializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
        {
            m_logger.Warn("Trouble encountered when deserializing object. Message: {0} Path: {1} Trace: {2}", args.ErrorContext.Error.Message, args.ErrorContext.Path, args.ErrorContext.Error.StackTrace);
            // Marking the error handled makes Json.NET skip the failing member and go on instead
            // of throwing; the bad value is lost apart from the warning.
            args.ErrorContext.Handled = true;
        }
    }
}
