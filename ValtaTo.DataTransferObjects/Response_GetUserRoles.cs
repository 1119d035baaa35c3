using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// All roles (Id, Name).
    /// </summary>
    public class Response_GetUserRoles : ServiceResponse
    {
        public DataSet UserRoles { get; set; }
    }
}
