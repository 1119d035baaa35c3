// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;
using System.Data;
using System.Transactions;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the dashboards given to a role. Every user of the role holds such a
    /// dashboard with the share type "ByRole".
    /// </summary>
    public class RoleDashBoardBL
    {
        #region GetRolesForDashBoard

        /// <summary>
        /// Method to retrive the roles that dashboards can be given to.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetRolesForDashBoard</returns>
        public Response_GetRolesForDashBoard GetRolesForDashBoard(Request_GetRolesForDashBoard request, ServiceRequest userContext)
        {
            Response_GetRolesForDashBoard response = new Response_GetRolesForDashBoard();
            try
            {
                RoleDAL roleDAL = new RoleDAL();
                response.Roles = roleDAL.GetRoles();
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

        #region GetRoleDashBoards_Details

        /// <summary>
        /// Method to retrive the dashboards given to a role.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetRoleDashBoards_Details</returns>
        public Response_GetRoleDashBoards_Details GetRoleDashBoards_Details(Request_GetRoleDashBoards_Details request, ServiceRequest userContext)
        {
            Response_GetRoleDashBoards_Details response = new Response_GetRoleDashBoards_Details();
            try
            {
                RoleDAL roleDAL = new RoleDAL();
                response.DashBoards = roleDAL.GetRoleDashBoards(request.RoleId);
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

        #region GetRoleDashBoardsToAdd

        /// <summary>
        /// Method to retrive the dashboards not yet given to a role.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetRoleDashBoardsToAdd</returns>
        public Response_GetRoleDashBoardsToAdd GetRoleDashBoardsToAdd(Request_GetRoleDashBoardsToAdd request, ServiceRequest userContext)
        {
            Response_GetRoleDashBoardsToAdd response = new Response_GetRoleDashBoardsToAdd();
            try
            {
                DashBoardDAL dashBoardDAL = new DashBoardDAL();
                RoleDAL roleDAL = new RoleDAL();
                DataSet dsDashBoards = dashBoardDAL.GetAllDashBoards();
                foreach (DataRow roleDashBoard in Helper.GetDataSetRows(roleDAL.GetRoleDashBoards(request.RoleId)))
                {
                    foreach (DataRow dashBoard in dsDashBoards.Tables[0].Select("DashBoardId = " + Helper.ConvertToInt32(roleDashBoard["DashBoardId"])))
                    {
                        dashBoard.Delete();
                    }
                }
                dsDashBoards.AcceptChanges();
                response.DashBoards = dsDashBoards;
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

        #region AddRoleDashBoard

        /// <summary>
        /// Method to give a dashboard to a role: every user of the role who does not hold the
        /// dashboard yet gets it "ByRole", shared by the signed-in user.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_AddRoleDashBoard</returns>
        public Response_AddRoleDashBoard AddRoleDashBoard(Request_AddRoleDashBoard request, ServiceRequest userContext)
        {
            Response_AddRoleDashBoard response = new Response_AddRoleDashBoard();
            try
            {
                RoleDAL roleDAL = new RoleDAL();
                UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    if (roleDAL.AddRoleDashBoard(request.RoleId, request.DashBoardId) > 0)          // INSERT
                    {
                        // Users who already hold the dashboard (any share type) keep their link.
                        DataTable holders = userDashBoardDAL.GetDeleteUserDashBoardsReference(request.DashBoardId, 0).Tables[0];
                        foreach (DataRow user in Helper.GetDataSetRows(roleDAL.GetRoleUsers(request.RoleId)))
                        {
                            int userId = Helper.ConvertToInt32(user["Id"]);
                            if (holders.Select("UserId = " + userId).Length == 0)
                            {
                                userDashBoardDAL.UserId = userId;
                                userDashBoardDAL.DashBoardId = request.DashBoardId;
                                userDashBoardDAL.ShareType = "ByRole";
                                userDashBoardDAL.SharedBy = userContext.SignedInUserId;
                                userDashBoardDAL.SharedOn = DateTime.Now;
                                userDashBoardDAL.AddUserDashBoard();          // INSERT
                            }
                        }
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

        #region DeleteRoleDashBoard

        /// <summary>
        /// Method to take a dashboard away from a role, with the users' links to it.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_DeleteRoleDashBoard</returns>
        public Response_DeleteRoleDashBoard DeleteRoleDashBoard(Request_DeleteRoleDashBoard request, ServiceRequest userContext)
        {
            Response_DeleteRoleDashBoard response = new Response_DeleteRoleDashBoard();
            try
            {
                RoleDAL roleDAL = new RoleDAL();
                UserDashBoardDAL userDashBoardDAL = new UserDashBoardDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    // The user links go first: the data layer finds them through the role's row.
                    userDashBoardDAL.DeleteUserDashBoard_Role(request.RoleId, request.DashBoardId);          // DELETE
                    if (roleDAL.DeleteRoleDashBoard(request.RoleId, request.DashBoardId) == 1)          // DELETE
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
