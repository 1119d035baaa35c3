// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;
using System.Transactions;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for placing visual units on a dashboard and taking them off.
    /// </summary>
    public class DashBoardDetailBL
    {
        #region AddVisualUnitToDashBoard

        /// <summary>
        /// Method to add a visual unit to a dashboard. A unit already on the dashboard is not
        /// added twice.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_AddVisualUnitToDashBoard</returns>
        public Response_AddVisualUnitToDashBoard AddVisualUnitToDashBoard(Request_AddVisualUnitToDashBoard request, ServiceRequest userContext)
        {
            Response_AddVisualUnitToDashBoard response = new Response_AddVisualUnitToDashBoard();
            try
            {
                DashBoardDetailDAL dashBoardDetailDAL = new DashBoardDetailDAL();
                dashBoardDetailDAL.DashBoardId = request.DashBoardId;
                dashBoardDetailDAL.VisualUnitId = request.VisualUnitId;
                if (dashBoardDetailDAL.IsVisualUnitPresentInDashBoard())
                {
                    response.Status.OperationResult.Message = "The visual unit is already on this workspace.";
                    return response;
                }

                using (TransactionScope ts = new TransactionScope())
                {
                    if (dashBoardDetailDAL.AddVisualUnitToDashBoard() > 0)          // INSERT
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
            return response;
        }

        #endregion

        #region RemoveVisualUnitFromDashBoard

        /// <summary>
        /// Method to take a visual unit off a dashboard.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_RemoveVisualUnitFromDashBoard</returns>
        public Response_RemoveVisualUnitFromDashBoard RemoveVisualUnitFromDashBoard(Request_RemoveVisualUnitFromDashBoard request, ServiceRequest userContext)
        {
            Response_RemoveVisualUnitFromDashBoard response = new Response_RemoveVisualUnitFromDashBoard();
            try
            {
                DashBoardDetailDAL dashBoardDetailDAL = new DashBoardDetailDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    dashBoardDetailDAL.DashBoardId = request.DashBoardId;
                    dashBoardDetailDAL.VisualUnitId = request.VisualUnitId;
                    if (dashBoardDetailDAL.RemoveVisualUnitFromDashBoard() > 0)          // DELETE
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
            return response;
        }

        #endregion
    }
}
