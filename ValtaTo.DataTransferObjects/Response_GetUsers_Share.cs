using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The users, with how the dashboard is shared with each.
    /// </summary>
    public class Response_GetUsers_Share : ServiceResponse
    {
        public DataSet Users { get; set; }
    }
}
