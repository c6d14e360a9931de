/*
 * Provides loggers for the framework. EmptyLogger turns every logging call into one call of its
 * virtual Write, formatting arguments first. The trace logger from GetLogger overrides Write to
 * pass only warnings and higher levels to System.Diagnostics.Trace. ProgressMessage holds one
 * recorded message with its level and local creation time.
 */
using System;

namespace NorneLin.Integrations.Framework
{
    public static class LogManager
    {
        /// <summary>
        /// Gives a logger that writes warnings and errors to System.Diagnostics.Trace.
        /// </summary>
        public static ILogger GetLogger(string name)
        {
            return new TraceLogger(name);
        }

        private class TraceLogger : EmptyLogger
        {
            private readonly string name;

            public TraceLogger(string name)
            {
                this.name = name;
            }

            protected override void Write(MessageLevel level, string message, Exception exception)
            {
                // Relies on the numeric order of MessageLevel, so levels ordered at or after Warn
                // pass. A null exception prints as empty text.
                if (level >= MessageLevel.Warn)
                    System.Diagnostics.Trace.WriteLine($"{level} {name}: {message} {exception}");
            }
        }
    }

    /// <summary>
    /// A logger that drops everything.
    /// </summary>
    public class EmptyLogger : ILogger
    {
        /// <summary>
        /// These flags stay false in the trace logger too, because it does not override them.
        /// </summary>
        public bool IsTraceEnabled => false;
        public bool IsDebugEnabled => false;
        public bool IsInfoEnabled => false;
        public bool IsWarnEnabled => false;
        public bool IsErrorEnabled => false;
        public bool IsFatalEnabled => false;

        protected virtual void Write(MessageLevel level, string message, Exception exception)
        {
        }

        private void Format(MessageLevel level, string message, object[] args)
        {
            // string.Format runs only when arguments are given, so a message with literal braces
            // and no arguments is written as is. Calls routed through here never carry an
            // exception.
            Write(level, args == null || args.Length == 0 ? message : string.Format(message, args), null);
        }

        public void ErrorException(string message, Exception exception) => Write(MessageLevel.Error, message, exception);
        public void Info(string message, params object[] args) => Format(MessageLevel.Info, message, args);
        public void Debug(string message, params object[] args) => Format(MessageLevel.Debug, message, args);
        public void Warn(string message, params object[] args) => Format(MessageLevel.Warn, message, args);
        public void Error(string message, params object[] args) => Format(MessageLevel.Error, message, args);
        /// <summary>
        /// A null value is written as a null message.
        /// </summary>
        public void Debug<T>(T value) => Write(MessageLevel.Debug, value?.ToString(), null);
        public void Trace<T>(T value) => Write(MessageLevel.Trace, value?.ToString(), null);
        public void Fatal(string message, params object[] args) => Format(MessageLevel.Fatal, message, args);
        public void FatalException(string message, Exception exception) => Write(MessageLevel.Fatal, message, exception);
    }

    /// <summary>
    /// One message recorded by an IStartProgress.
    /// </summary>
    public class ProgressMessage
    {
        public MessageLevel Level { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
        /// <summary>
        /// Local time of creation, not UTC.
        /// </summary>
        public DateTime Time { get; set; } = DateTime.Now;
    }
}
