using System;
using System.Collections.Generic;

namespace NorneLin.Integrations.Framework
{
    /// <summary>
    /// StartProgress interface to tack progress messages.
    /// </summary>
    public interface IStartProgress
    {
        /// <summary>
        /// Gets or sets name of process.
        /// </summary>
        string ProcessName { get;  }

        /// <summary>
        /// Gets or sets start time.
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets or sets end time.
        /// </summary>
        DateTime EndTime { get;}

        /// <summary>
        /// Gets current state of the process.
        /// </summary>
        ProgressState State { get; }

        /// <summary>
        /// Gets percent progress.
        /// </summary>
        int PercentProgress { get; }

        /// <summary>
        /// Gets progress messages.
        /// </summary>
        List<ProgressMessage> ProgressMessages { get; }

        /// <summary>
        /// Performs step and add percent of steps done to percent progress.
        /// </summary>
        /// <returns>Percent progress.</returns>
        int PerformStep();

        /// <summary>
        /// Performs steps and add percent of steps done to percent progress.
        /// </summary>
        /// <param name="step">Steps to perform.</param>
        /// <returns>Percent progress.</returns>
        int PerformStep(int step);

        /// <summary>
        /// Adds progress message.
        /// </summary>
        /// <param name="level">Message level.</param>
        /// <param name="message">Message.</param>
        /// <param name="exception">Optional exception.</param>
        void AddMessage(MessageLevel level, string message, Exception exception = null );

        /// <summary>
        /// Adds progress message.
        /// </summary>
        /// <param name="step">Steps to perform.</param>
        /// <param name="level">Message level.</param>
        /// <param name="message">Message.</param>
        /// <param name="exception">Optional exception.</param>
        void AddMessage(int step, MessageLevel level, string message, Exception exception = null );

        /// <summary>
        /// Starts start progress on separate thread that checks for timed out.
        /// </summary>
        void StartListening();

        /// <summary>
        /// Terminates the start progress with completed status.
        /// </summary>
        void Complete();

        /// <summary>
        /// Terminates the start progress with failed status.
        /// </summary>
        void Failed();
    }

    /// <summary>
    /// Enum with progress state options.
    /// </summary>
    public enum ProgressState
    {
        /// <summary>
        /// The state before StartListening has been called.
        /// </summary>
        Initializing,
        /// <summary>
        /// The state after StartListening, while the process is running and being watched for a
        /// timeout.
        /// </summary>
        StartListening,
        /// <summary>
        /// Completed and Failed are final states, set by Complete and Failed.
        /// </summary>
        Completed,
        Failed
    }

    /// <summary>
    /// Enum with message level options.
    /// </summary>
    public enum MessageLevel
    {
        /// <summary>
        /// Levels are declared from least to most severe, so their numeric order follows severity.
        /// </summary>
        None,
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
    }
}
