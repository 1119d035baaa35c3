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
    /// Business layer for dashboards: reading, adding, renaming and deleting them, and the visual
    /// units placed on them. The user is always taken from the service request.
    /// </summary>
    public class DashBoardBL
    {
        #region GetDashBoard

        /// <summary>
        /// Method to retrive one dashboard by its id.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetDashBoard</returns>
        public Response_GetDashBoard GetDashBoard(Request_GetDashBoard request, ServiceRequest userContext)
        {
            Response_GetDashBoard response = new Response_GetDashBoard();
            try
            {
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                response.DashBoard = dashBoardDAL.GetDashBoard(request.DashBoardId);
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

        #region GetDashBoardByGuid

        /// <summary>
        /// Method to retrive one dashboard by its guid.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetDashBoardByGuid</returns>
        public Response_GetDashBoardByGuid GetDashBoardByGuid(Request_GetDashBoardByGuid request, ServiceRequest userContext)
        {
            Response_GetDashBoardByGuid response = new Response_GetDashBoardByGuid();
            try
            {
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                response.DashBoard = dashBoardDAL.GetDashBoardByGuid(request.DashBoardGuid);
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

        #region GetAllDashBoards

        /// <summary>
        /// Method to retrive every dashboard that is not deleted.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetAllDashBoards</returns>
        public Response_GetAllDashBoards GetAllDashBoards(Request_GetAllDashBoards request, ServiceRequest userContext)
        {
            Response_GetAllDashBoards response = new Response_GetAllDashBoards();
            try
            {
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                response.DashBoards = dashBoardDAL.GetAllDashBoards();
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

        #region AddNewDashBoard

        /// <summary>
        /// Method to add a dashboard and link it to the signed-in user as "Personal". A name that
        /// is already taken is refused.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_AddNewDashBoard</returns>
        public Response_AddNewDashBoard AddNewDashBoard(Request_AddNewDashBoard request, ServiceRequest userContext)
        {
            Response_AddNewDashBoard response = new Response_AddNewDashBoard();
            try
            {
                int userId = userContext.SignedInUserId;
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                if (dashBoardDAL.DashBoardNameExists(0, request.DashBoardName))
                {
                    response.Status.OperationResult.Field = "DashBoardName";
                    response.Status.OperationResult.Message = "A workspace with this name already exists.";
                    return response;
                }

                using (TransactionScope ts = new TransactionScope())
                {
                    DateTime now = DateTime.Now;
                    dashBoardDAL.Name = request.DashBoardName;
                    dashBoardDAL.Description = request.DashBoardDescription;
                    dashBoardDAL.UserId = userId;
                    dashBoardDAL.Deleted = "N";
                    dashBoardDAL.CreatedOn = now;
                    dashBoardDAL.LastUpdatedOn = now;
                    dashBoardDAL.DashBoardGuid = Guid.NewGuid().ToString();
                    int dashBoardId = dashBoardDAL.CreateNewDashBoard();          // INSERT

                    // The creator holds the new dashboard as a personal one.
                    UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                    userDashBoardDAL.UserId = userId;
                    userDashBoardDAL.DashBoardId = dashBoardId;
                    userDashBoardDAL.ShareType = "Personal";
                    userDashBoardDAL.SharedBy = userId;
                    userDashBoardDAL.SharedOn = now;
                    if (dashBoardId > 0 && userDashBoardDAL.AddUserDashBoard() > 0)
                    {
                        ts.Complete();
                        response.DashBoardId = dashBoardId;
                        response.DashBoardGuid = dashBoardDAL.DashBoardGuid;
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

        #region EditDashBoard

        /// <summary>
        /// Method to change the name and description of a dashboard. A name that another
        /// dashboard already has is refused.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_EditDashBoard</returns>
        public Response_EditDashBoard EditDashBoard(Request_EditDashBoard request, ServiceRequest userContext)
        {
            Response_EditDashBoard response = new Response_EditDashBoard();
            try
            {
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                if (dashBoardDAL.DashBoardNameExists(request.DashBoardId, request.DashBoardName))
                {
                    response.Status.OperationResult.Field = "DashBoardName";
                    response.Status.OperationResult.Message = "A workspace with this name already exists.";
                    return response;
                }

                using (TransactionScope ts = new TransactionScope())
                {
                    dashBoardDAL.Id = request.DashBoardId;
                    dashBoardDAL.Name = request.DashBoardName;
                    dashBoardDAL.Description = request.DashBoardDescription;
                    dashBoardDAL.LastUpdatedOn = DateTime.Now;
                    if (dashBoardDAL.EditDashBoard() > 0)          // UPDATE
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

        #region DeleteDashBoard

        /// <summary>
        /// Method to delete a dashboard for the signed-in user. The user's own link is removed;
        /// the dashboard itself is deleted once no user holds it any more.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_DeleteDashBoard</returns>
        public Response_DeleteDashBoard DeleteDashBoard(Request_DeleteDashBoard request, ServiceRequest userContext)
        {
            Response_DeleteDashBoard response = new Response_DeleteDashBoard();
            try
            {
                int userId = userContext.SignedInUserId;
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    int iResult = userDashBoardDAL.DeleteUserDashBoard_DashBoard(userId, request.DashBoardId);          // DELETE
                    if (!userDashBoardDAL.ReferenceFound_DeleteUserDashBoards(request.DashBoardId))
                    {
                        iResult += dashBoardDAL.DeleteDashBoard(request.DashBoardId);          // UPDATE (soft delete)
                    }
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
            return response;
        }

        #endregion

        #region GetDashBoardVisualUnits

        /// <summary>
        /// Method to retrive the visual units of a dashboard in their display order.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetDashBoardVisualUnits</returns>
        public Response_GetDashBoardVisualUnits GetDashBoardVisualUnits(Request_GetDashBoardVisualUnits request, ServiceRequest userContext)
        {
            Response_GetDashBoardVisualUnits response = new Response_GetDashBoardVisualUnits();
            try
            {
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                response.DashBoardVUs = dashBoardDAL.GetDashBoardVisualUnits(request.DashBoardId);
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

        #region ReorderDashBoardVUs

        /// <summary>
        /// Method to set the display order of the visual units of a dashboard, in the order of
        /// the ids given.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_ReorderDashBoardVUs</returns>
        public Response_ReorderDashBoardVUs ReorderDashBoardVUs(Request_ReorderDashBoardVUs request, ServiceRequest userContext)
        {
            Response_ReorderDashBoardVUs response = new Response_ReorderDashBoardVUs();
            try
            {
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    if (dashBoardDAL.ReorderDashBoardVUs(request.DashBoardId, request.VisualUnitIds))          // UPDATE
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
