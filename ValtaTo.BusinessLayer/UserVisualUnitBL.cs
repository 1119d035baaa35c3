// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using System;
using System.Transactions;
using System.Data;


#endregion

namespace ValtaTo.BusinessLayer
{
    [HasSelfValidation]
    public class UserVisualUnitBL
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int VisualUnitId { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
        public string Collapsed { get; set; }
        
        #region GetUserVisualUnitsInfo

        /// <summary>
        /// Method to retrive the list of user visual units.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetUserVisualUnitsInfo</returns>
        public Response_GetUserVisualUnitsInfo GetUserVisualUnitsInfo(Request_GetUserVisualUnitsInfo request, ServiceRequest userContext)
        {
            Response_GetUserVisualUnitsInfo response = new Response_GetUserVisualUnitsInfo();
            try
            {
                // The user id always comes from the service context and never from the request, so
                // each call reads only the signed-in user's rows.
                int userId = userContext.SignedInUserId;
                UserVisualUnitDAL userVisualUnitsDAL = new UserVisualUnitDAL();
                // The dashboard id is passed to the data layer as a string, and the returned
                // DataSet goes to the caller unchanged; status is set to Success without checking
                // whether any rows came back.
                DataSet dsUserVisualUnits = userVisualUnitsDAL.GetUserVisualUnitsInfo(userId, request.DashBoardId.ToString());
                response.UserVisualUnit = dsUserVisualUnits;
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                // The error is logged before the rethrow, so it is recorded even when a caller
                // higher up handles the exception.
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetSpecificUserVisualUnitInfo

        /// <summary>
        /// Method to retrive a specific user visual unit.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetSpecificUserVisualUnitInfo</returns>
        public Response_GetSpecificUserVisualUnitInfo GetSpecificUserVisualUnitInfo(Request_GetSpecificUserVisualUnitInfo request, ServiceRequest userContext)
        {
            Response_GetSpecificUserVisualUnitInfo response = new Response_GetSpecificUserVisualUnitInfo();
            try
            {
                int userId = userContext.SignedInUserId;
                UserVisualUnitDAL userVisualUnitsDAL = new UserVisualUnitDAL();

                // Unlike the list call, VisualUnitId is passed as it is; an id with no matching
                // row still yields Success, along with whatever DataSet the data layer returns.
                DataSet dsUserVisualUnits = userVisualUnitsDAL.GetSpecificUserVisualUnitInfo(userId, request.VisualUnitId);
                response.UserVisualUnit = dsUserVisualUnits;
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;

            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region SetUserVisualUnit_Collapsed

        /// <summary>
        /// Method to set the collapse state of a specific user visual unit viewer.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_SetUserVisualUnit_Collapsed</returns>
        public Response_SetUserVisualUnit_Collapsed SetUserVisualUnit_Collapsed(Request_SetUserVisualUnit_Collapsed request, ServiceRequest userContext)
        {
            Response_SetUserVisualUnit_Collapsed response = new Response_SetUserVisualUnit_Collapsed();
            try
            {
                int userId = userContext.SignedInUserId;
                UserVisualUnitDAL userVisualUnitsDAL = new UserVisualUnitDAL();
                // The update runs in its own transaction and commits only when at least one row
                // changed; with zero rows the scope rolls back, OperationStatus stays unset and
                // UserVisualUnit is never assigned.
                using (TransactionScope ts = new TransactionScope())
                {
                    userVisualUnitsDAL.UserId = userId;
                    userVisualUnitsDAL.VisualUnitId = request.VisualUnitId;
                    userVisualUnitsDAL.Collapsed = request.Collapsed;

                    int iResult = userVisualUnitsDAL.UpdateUserVisualUnit_Collapsed();          // UPDATE
                    if (iResult > 0)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }
                // Get the updated visual unit if update has been sucessful.
                if (response.Status.OperationStatus == ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success)
                {
                    // This re-read runs after the scope has been disposed, so it sees the
                    // committed collapse state and returns the refreshed unit together with the
                    // response.
                    response.UserVisualUnit = userVisualUnitsDAL.GetSpecificUserVisualUnitInfo(userId, request.VisualUnitId);
                }
            }
            catch (Exception err)
            {
                // By the time this runs, leaving the using block has already disposed the scope,
                // which rolls back any update that was not completed.
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region Toggle Visual Unit in Email Notifications 
        /// <summary>
        /// Method to set whether the Visual Unit should be included in Email Notifications.
        /// </summary>
        public Response_ToggleVUInEmailNotifications ToggleVUInEmailNotifications(Request_ToggleVUInEmailNotifications request, ServiceRequest userContext)            
        {
            Response_ToggleVUInEmailNotifications response = new Response_ToggleVUInEmailNotifications();
            try
            {
                int userId = userContext.SignedInUserId;
                UserVisualUnitDAL userVisualUnitsDAL = new UserVisualUnitDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    userVisualUnitsDAL.UserId = userId;
                    userVisualUnitsDAL.VisualUnitId = request.VisualUnitId;
                    // Toggle maps to a flag string: 1 gives 'Y', and any other value, such as 0, 2
                    // or -1, gives 'N'.
                    userVisualUnitsDAL.IncludeInEmail = request.Toggle == 1 ? "Y" : "N";

                    int iResult = userVisualUnitsDAL.ToggleIncludeInEmail();          // UPDATE
                    // Zero affected rows leaves the transaction uncommitted and the status unset;
                    // unlike the collapse method, this one returns no refreshed unit data in
                    // either case.
                    if (iResult > 0)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            // Callers must check OperationStatus to tell success from failure, because a toggle
            // that changed no rows still returns a response without throwing.
            return response;
        }
        #endregion
    }
}
