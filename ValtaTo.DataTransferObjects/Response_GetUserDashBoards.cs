using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user's dashboards.
    /// </summary>
    public class Response_GetUserDashBoards : ServiceResponse
    {
        public DataSet DashBoards { get; set; }
    }
}
