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
    /// Business layer for the dashboards a user holds: listing and ordering them, and sharing a
    /// dashboard with another user. The signed-in user is taken from the service request.
    /// </summary>
    public class UserDashBoardBL
    {
        #region GetUserDashBoards

        /// <summary>
        /// Method to retrive the dashboards of the signed-in user in their display order.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetUserDashBoards</returns>
        public Response_GetUserDashBoards GetUserDashBoards(Request_GetUserDashBoards request, ServiceRequest userContext)
        {
            Response_GetUserDashBoards response = new Response_GetUserDashBoards();
            try
            {
                int userId = userContext.SignedInUserId;
                UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                response.DashBoards = userDashBoardDAL.GetUserDashBoards(userId);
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

        #region GetSpecificUserDashBoards

        /// <summary>
        /// Method to retrive the given dashboards (a comma-separated id list) of the signed-in user.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetSpecificUserDashBoards</returns>
        public Response_GetSpecificUserDashBoards GetSpecificUserDashBoards(Request_GetSpecificUserDashBoards request, ServiceRequest userContext)
        {
            Response_GetSpecificUserDashBoards response = new Response_GetSpecificUserDashBoards();
            try
            {
                int userId = userContext.SignedInUserId;
                UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                response.DashBoards = userDashBoardDAL.GetSpecificUserDashBoards(request.DashBoardIds, userId);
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

        #region ReorderUserDashBoards

        /// <summary>
        /// Method to set the display order of the signed-in user's dashboards, in the order of the
        /// ids given.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_ReorderUserDashBoards</returns>
        public Response_ReorderUserDashBoards ReorderUserDashBoards(Request_ReorderUserDashBoards request, ServiceRequest userContext)
        {
            Response_ReorderUserDashBoards response = new Response_ReorderUserDashBoards();
            try
            {
                int userId = userContext.SignedInUserId;
                UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    if (userDashBoardDAL.ReorderUserDashBoards(userId, request.DashBoardIds))          // UPDATE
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

        #region ShareDashBoardUser

        /// <summary>
        /// Method to share a dashboard with another user, shared by the signed-in user.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_ShareDashBoardUser</returns>
        public Response_ShareDashBoardUser ShareDashBoardUser(Request_ShareDashBoardUser request, ServiceRequest userContext)
        {
            Response_ShareDashBoardUser response = new Response_ShareDashBoardUser();
            try
            {
                UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    userDashBoardDAL.UserId = request.UserToShareWith;
                    userDashBoardDAL.DashBoardId = request.DashBoardId;
                    userDashBoardDAL.ShareType = "Shared";
                    userDashBoardDAL.SharedBy = userContext.SignedInUserId;
                    userDashBoardDAL.SharedOn = DateTime.Now;
                    if (userDashBoardDAL.AddUserDashBoard() > 0)          // INSERT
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

        #region RemoveShareDashBoardUser

        /// <summary>
        /// Method to take a shared dashboard away from the user it was shared with.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_RemoveShareDashBoardUser</returns>
        public Response_RemoveShareDashBoardUser RemoveShareDashBoardUser(Request_RemoveShareDashBoardUser request, ServiceRequest userContext)
        {
            Response_RemoveShareDashBoardUser response = new Response_RemoveShareDashBoardUser();
            try
            {
                UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    if (userDashBoardDAL.DeleteUserDashBoard_DashBoard(request.UserSharedWith, request.DashBoardId) > 0)          // DELETE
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
