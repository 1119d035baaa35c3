using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The dashboard found.
    /// </summary>
    public class Response_GetDashBoardByGuid : ServiceResponse
    {
        public DataSet DashBoard { get; set; }
    }
}
