using System;
using System.Data;
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for roles; a user's role name is also its Helper.UserType.
    /// </summary>
    public class RoleBL
    {
        /// <summary>
        /// Name and Sequence of one role; the table is empty, and the status still Success, when
        /// no role has the id.
        /// </summary>
        public Response_GetRoleInfo GetRoleInfo(Request_GetRoleInfo request)
        {
            Response_GetRoleInfo response = new Response_GetRoleInfo();
            try
            {
                RoleDAL roleDAL = new RoleDAL();
                response.Role = roleDAL.GetRoleInfo(request.RoleId);
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Every role (Id, Name), in display order.
        /// </summary>
        public DataSet GetRoles()
        {
            try
            {
                RoleDAL roleDAL = new RoleDAL();
                return roleDAL.GetRoles();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }
        }
    }
}
