#region

using System;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging;

#endregion

namespace ValtaTo.Utilities
{
    public sealed class DBPerfLogHelper
    {
        private static readonly DBPerfLogHelper m_instance = new DBPerfLogHelper();
        private static readonly string m_category = "HLDBPerfLog";
        /// <summary>
        /// One LogEntry is shared by every call, so its Message is overwritten each time;
        /// concurrent callers take turns on it under a lock.
        /// </summary>
        private static LogEntry m_logEntry = new LogEntry();

        /// <summary>
        /// Returns a running stopwatch for DB load time measurement
        /// </summary>
        public static Stopwatch StartClock
        {
            get
            {
                // A new stopwatch per call, so separate timings never share state; the caller
                // stops it and reads the elapsed time.
                Stopwatch clock = new Stopwatch();
                clock.Start();
                return clock;
            }
        }

        /// <summary>
        /// Returns singleton instance
        /// </summary>
        public static DBPerfLogHelper Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Logs DB load time
        /// </summary>
        /// <param name="message"></param>
        private void LogDBPerfTrace(string message)
        {
            try
            {
                // When logging is disabled, nothing is written and the message is dropped without
                // error.
                lock (m_logEntry)
                {
                    if (Logger.IsLoggingEnabled())
                    {
                        // Create log entry
                        m_logEntry.Message = message;
                        // Add categories
                        if (!m_logEntry.Categories.Contains(m_category))
                        {
                            // The category is added only once, so the shared entry keeps exactly one
                            // category however many messages are logged.
                            m_logEntry.Categories.Add(m_category);
                        }
                        // Log it..
                        Logger.Write(m_logEntry);
                    }
                }
            }
            catch (Exception exp)
            {
                // A logging failure is passed to the application-tier policy and never reaches the
                // caller, so Log does not throw from here.
                ErrorHandler.Instance.AppHandleError(exp);
                return;
            }
        }

        /// <summary>
        /// Log Method
        /// </summary>
        /// <param name="message">Message to be logged</param>
        public void Log(string message)
        {
            // Call the private method with appropriate category
            LogDBPerfTrace(message);
        }
    }
}
