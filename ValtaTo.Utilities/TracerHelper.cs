#region

using System;
using Microsoft.Practices.EnterpriseLibrary.Logging;

#endregion

namespace ValtaTo.Utilities
{
    public sealed class TracerHelper
    {
        private static readonly TracerHelper m_instance = new TracerHelper();
        private static readonly string m_category = "HLTraceLog";
        /// <summary>
        /// Shared across all calls, so each Log overwrites the previous Message; simultaneous
        /// callers take turns on it under a lock.
        /// </summary>
        private static LogEntry m_logEntry = new LogEntry();

        /// <summary>
        /// Returns singleton instance
        /// </summary>
        public static TracerHelper Instance
        {
            get { return m_instance; }
        }

        // Performs the actual logging
        /// <summary>
        /// Method responsible for loggin
        /// </summary>
        /// <param name="message">Message to be logged</param>
        private void LogTrace(string message)
        {
            try
            {
                // With logging disabled the trace is skipped silently.
                lock (m_logEntry)
                {
                    if (Logger.IsLoggingEnabled())
                    {
                        // Create log entry
                        m_logEntry.Message = message;
                        // Add categories
                        if (!m_logEntry.Categories.Contains(m_category))
                        {
                            // Guarded so repeated calls leave a single "HLTraceLog" category on the
                            // entry.
                            m_logEntry.Categories.Add(m_category);
                        }
                        // Log it..
                        Logger.Write(m_logEntry);
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors from the logger go to the application-tier handler and are not rethrown
                // to the caller of Log.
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
            LogTrace(message);
        }
    }
}
