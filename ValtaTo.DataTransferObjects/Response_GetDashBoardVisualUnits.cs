using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The visual units of the dashboard.
    /// </summary>
    public class Response_GetDashBoardVisualUnits : ServiceResponse
    {
        public DataSet DashBoardVUs { get; set; }
    }
}
