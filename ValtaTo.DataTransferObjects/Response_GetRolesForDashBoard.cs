using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// All roles a dashboard can be given to.
    /// </summary>
    public class Response_GetRolesForDashBoard : ServiceResponse
    {
        public DataSet Roles { get; set; }
    }
}
