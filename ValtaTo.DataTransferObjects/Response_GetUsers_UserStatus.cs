/*
 * Declares request and response classes for a service. Most responses derive from ServiceResponse
 * and add no members; the user-status response and the new-dashboard response add a data set or
 * identifiers.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_SettingsUserAccount : ServiceResponse
    {
    }

    public class Response_SettingsChangePassword : ServiceResponse
    {

    }

    public class Response_UserSignOut : ServiceResponse
    {

    }

    public class Response_GetUsers_UserStatus : ServiceResponse
    {
        /// <summary>
        /// Users come back as a System.Data.DataSet rather than a typed list.
        /// </summary>
        public System.Data.DataSet Users { get; set; }
    }

    public class Request_GetUsers_UserStatus
    {
        public string UserStatus { get; set; }
    }


    public class Response_RejectUser : ServiceResponse
    {

    }
    public class Response_ChangeUserPassword : ServiceResponse
    {

    }
    public class Response_EditUser : ServiceResponse
    {

    }
    public class Response_DeleteUser : ServiceResponse
    {

    }
    public class Response_AddNewDashBoard : ServiceResponse
    {
        /// <summary>
        /// A new dashboard is identified twice: by an int id and by a guid held as a string.
        /// </summary>
        public int DashBoardId { get; set; }
        public string DashBoardGuid { get; set; }
    }
    public class Response_EditDashBoard : ServiceResponse
    {

    }
    
}
