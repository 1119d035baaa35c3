using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The role found.
    /// </summary>
    public class Response_GetRoleInfo : ServiceResponse
    {
        public DataSet Role { get; set; }
    }
}
