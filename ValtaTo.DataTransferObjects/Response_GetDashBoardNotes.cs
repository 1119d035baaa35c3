using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The notes of the dashboard, and the signed-in user's id.
    /// </summary>
    public class Response_GetDashBoardNotes : ServiceResponse
    {
        public int UserId { get; set; }
        public DataSet DashBoardNotes { get; set; }
    }
}
