// Stand-in for Enterprise Library Logging (Microsoft.Practices.EnterpriseLibrary.Logging), which no
// registry serves here. Only the members the project calls: Logger.IsLoggingEnabled, Logger.Write and
// LogEntry (Message, Categories). Each entry is appended as one line to the file that the appSetting
// "EntLib.Logging.File" names; "EntLib.Logging.Enabled" = false turns logging off.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public string Message { get; set; }
        public ICollection<string> Categories { get; set; } = new List<string>();
    }

    public static class Logger
    {
        private static readonly object FileLock = new object();

        public static bool IsLoggingEnabled()
        {
            return !string.Equals(ConfigurationManager.AppSettings["EntLib.Logging.Enabled"], "false", StringComparison.OrdinalIgnoreCase);
        }

        public static void Write(LogEntry entry)
        {
            // The callers share one entry between threads: take its fields at once.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now,
                string.Join(",", new List<string>(entry.Categories)), entry.Message);
            string path = ConfigurationManager.AppSettings["EntLib.Logging.File"];
            if (string.IsNullOrEmpty(path)) return;
            if (!Path.IsPathRooted(path)) path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            lock (FileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, line + Environment.NewLine);
            }
        }
    }
}
