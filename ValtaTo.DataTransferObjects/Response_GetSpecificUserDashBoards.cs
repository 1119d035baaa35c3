using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The dashboards found.
    /// </summary>
    public class Response_GetSpecificUserDashBoards : ServiceResponse
    {
        public DataSet DashBoards { get; set; }
    }
}
