/*
 * Reads and writes the signed-in user's preferences through UserPreferenceDAL, keyed by the user's
 * id and the string form of the preference name. A read turns the stored text back into the type
 * the request names with Convert.ChangeType. A write turns the value into text with
 * Helper.ConvertToString and runs inside a TransactionScope that commits only when the data layer
 * reports a positive row count. Every method hands any exception to
 * ErrorHandler.Instance.AppHandleError and then rethrows it, so the caller still sees the failure.
 * A write that affects no rows returns a response whose status was never set to Success.
 */
using System;
using System.Data;
using System.Transactions;
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the signed-in user's preferences (Helper.UserPreference). Values are
    /// stored as text and handed back as the type the caller names.
    /// </summary>
    public class UserPreferencesBL
    {
        /// <summary>
        /// The preference converted to request.PreferenceType; a preference never set gives a null
        /// value with Success.
        /// </summary>
        public Response_GetUserPreference GetUserPreference(Request_GetUserPreference request, ServiceRequest userContext)
        {
            Response_GetUserPreference response = new Response_GetUserPreference();
            try
            {
                UserPreferenceDAL userPreferenceDAL = new UserPreferenceDAL();
                // The key is PreferenceName.ToString(), the same string form that
                // ChangeSettingsEmailNotifications writes with Helper.UserPreference members, so a
                // read and a write meet only if both use that spelling.
                DataSet userPreference = userPreferenceDAL.GetUserPreference(userContext.SignedInUserId, request.PreferenceName.ToString());

                // No row means the preference was never stored. PreferenceValue then keeps its
                // default and the call still reports Success.
                if (Helper.GetDataSetRowCount(userPreference) > 0)
                {
                    // The conversion throws when the stored text does not fit the requested type.
                    // For example, "True" becomes a bool, but "abc" asked for as Int32 throws, and
                    // the catch below rethrows it.
                    response.PreferenceValue = Convert.ChangeType(Helper.GetDataSetFieldValue(userPreference, "Value"), request.PreferenceType);
                }
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                // The bare throw rethrows the same exception with its stack trace, after the error
                // handler has seen it.
                throw;
            }
            return response;
        }

        /// <summary>
        /// Stores one preference as text. Success is set only when the data layer reports at least
        /// one affected row; otherwise the transaction is not completed and rolls back.
        /// </summary>
        public Response_SetUserPreference SetUserPreference(Request_SetUserPreference request, ServiceRequest userContext)
        {
            Response_SetUserPreference response = new Response_SetUserPreference();
            try
            {
                UserPreferenceDAL userPreferenceDAL = new UserPreferenceDAL();
                // Disposing the scope without Complete rolls back what was written inside it, so a
                // result of 0 leaves nothing committed.
                using (TransactionScope ts = new TransactionScope())
                {
                    if (userPreferenceDAL.SetUserPreference(userContext.SignedInUserId, request.PreferenceName.ToString(), Helper.ConvertToString(request.PreferenceValue)) > 0)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Stores the four e-mail notification switches as the user's Email* preferences, all or
        /// none.
        /// </summary>
        public Response_ChangeSettingsEmailNotifications ChangeSettingsEmailNotifications(Request_ChangeSettingsEmailNotifications request, ServiceRequest userContext)
        {
            Response_ChangeSettingsEmailNotifications response = new Response_ChangeSettingsEmailNotifications();
            try
            {
                int userId = userContext.SignedInUserId;
                UserPreferenceDAL userPreferenceDAL = new UserPreferenceDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    // The first switch's row count seeds iResult, and each later write lowers it
                    // through Math.Min.
                    int iResult = userPreferenceDAL.SetUserPreference(userId, Helper.UserPreference.EmailSummaryReport.ToString(), request.EmailSummaryReport.ToString());
                    // Math.Min keeps the smallest count. Counts of 1, 1, 0, 1 give 0, so one write
                    // that touches no row makes the whole set of four roll back.
                    iResult = Math.Min(iResult, userPreferenceDAL.SetUserPreference(userId, Helper.UserPreference.EmailNewNotes.ToString(), request.EmailNewNotes.ToString()));
                    iResult = Math.Min(iResult, userPreferenceDAL.SetUserPreference(userId, Helper.UserPreference.EmailNewDictValues.ToString(), request.EmailNewDictValues.ToString()));
                    iResult = Math.Min(iResult, userPreferenceDAL.SetUserPreference(userId, Helper.UserPreference.EmailListenerActivity.ToString(), request.EmailListenerActivity.ToString()));
                    if (iResult > 0)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }
            return response;
        }
    }
}
