using System;

namespace NorneLin.Integrations.Framework
{
    /// <summary>
    /// Abstract logger methods used to support either .NET 4 Core apps.
    /// </summary>
    public interface ILogger
    {
        /// <summary>gets a value indicating whether we are to log at the trace level</summary>
        bool IsTraceEnabled { get; }

        /// <summary>gets a value indicating whether we are to log at the debug level</summary>
        bool IsDebugEnabled { get; }

        /// <summary>gets a value indicating whether we are to log at the info level</summary>
        bool IsInfoEnabled { get; }

        /// <summary>gets a value indicating whether we are to log at the warning level</summary>
        bool IsWarnEnabled { get; }

        /// <summary>gets a value indicating whether we are to log at the error level</summary>
        bool IsErrorEnabled { get; }

        /// <summary>gets a value indicating whether we are to log at the critical level</summary>
        bool IsFatalEnabled { get; }

        /// <summary>
        /// Logs an error message and exception
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="exception">The exception</param>
        void ErrorException(string message, Exception exception);

        /// <summary>
        /// compares the <paramref name="args">args</paramref> to the <paramref name="message">message</paramref> using String.Format, and logs the message as an Info
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="args">The replacement values</param>
        void Info(string message, params object[] args);

        /// <summary>
        /// /// compares the <paramref name="args">args</paramref> to the <paramref name="message">message</paramref> using String.Format, and logs the message as a Debug
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="args">The replacement values</param>
        void Debug(string message, params object[] args);

        /// <summary>
        /// /// compares the <paramref name="args">args</paramref> to the <paramref name="message">message</paramref> using String.Format, and logs the message as a Warning
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="args">The replacement values</param>
        void Warn(string message, params object[] args);

        /// <summary>
        /// /// compares the <paramref name="args">args</paramref> to the <paramref name="message">message</paramref> using String.Format, and logs the message as an error
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="args">The replacement values</param>
        void Error(string message, params object[] args);

        /// <summary>
        /// Logs the result of the ToString of the <paramref name="value">value</paramref> parameter as a Debug
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        void Debug<T>(T value);

        /// <summary>
        /// Logs the result of the ToString of the <paramref name="value">value</paramref> parameter as an Trace
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        void Trace<T>(T value);

        /// <summary>compares the <paramref name="args">args</paramref> to the <paramref name="message">message</paramref> using String.Format and logs the message as a critical</summary>
        /// <param name="message">The message</param>
        /// <param name="args">The replacement values</param>
        void Fatal(string message, params object[] args);

        /// <summary>Compares the exception to the message and logs the message as an critical</summary>
        /// <param name="message">The message</param>
        /// <param name="exception">the exception</param>
        void FatalException(string message, Exception exception);
    }
}
