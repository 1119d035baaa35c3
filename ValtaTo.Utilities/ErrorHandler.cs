#region

using System;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

#endregion

namespace ValtaTo.Utilities
{
    public sealed class ErrorHandler
    {
        #region Enumerations

        /// <summary>
        /// Handling policy for Error handler
        /// </summary>
        public enum Policy
        {
            /// <summary>
            /// Renaming a member changes the policy name looked up in configuration.
            /// </summary>
            HLAppLog = 100,
            HLDataLog = 200,
            HLUILog = 300,
            From_Global_asax = 400
        }

        #endregion

        #region Member Variables

        private static readonly ErrorHandler m_instance = new ErrorHandler();

        #endregion

        #region Singleton Instance

        /// <summary>
        /// Returns singleton instance
        /// </summary>
        public static ErrorHandler Instance
        {
            get { return m_instance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles exception in the application tier
        /// </summary>
        /// <param name="exp">Exception to handled</param>
        public void AppHandleError(Exception exp)
        {
            // Policy names come from the enum member names, so "HLAppLog" must match a configured
            // policy; the numeric values are not used.
            ExceptionPolicy.HandleException(exp, Policy.HLAppLog.ToString());
        }

        /// <summary>
        /// Handles exception in the Data tier
        /// </summary>
        /// <param name="exp">Exception to handled</param>
        public void DataHandleError(Exception exp)
        {
            // The boolean from HandleException is discarded, so a policy asking for a rethrow does
            // not cause one here.
            ExceptionPolicy.HandleException(exp, Policy.HLDataLog.ToString());
        }

        /// <summary>
        /// Handles exception in the user interface tier
        /// </summary>
        /// <param name="exp">Exception to handled</param>
        public void UIHandleError(Exception exp)
        {
            // Uses the "HLUILog" policy; whether the exception is logged, replaced or wrapped
            // depends on that policy's configured handlers.
            ExceptionPolicy.HandleException(exp, Policy.HLUILog.ToString());
        }

        #endregion
    }
}
