// Stand-in for Enterprise Library Exception Handling (Microsoft.Practices.EnterpriseLibrary.ExceptionHandling),
// which no registry serves here. Every policy logs the exception, under the policy's name, through the
// Logging stand-in and asks for no rethrow; nothing is replaced or wrapped.
using System;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            if (exceptionToHandle == null) throw new ArgumentNullException(nameof(exceptionToHandle));
            if (Logger.IsLoggingEnabled())
            {
                LogEntry entry = new LogEntry { Message = exceptionToHandle.ToString() };
                entry.Categories.Add(policyName);
                Logger.Write(entry);
            }
            return false;
        }

        public static bool HandleException(Exception exceptionToHandle, string policyName, out Exception exceptionToThrow)
        {
            exceptionToThrow = null;
            return HandleException(exceptionToHandle, policyName);
        }
    }
}
