/*
 * Adds a DataSet of dashboards to ServiceResponse; it is null until set.
 */
using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// All dashboards.
    /// </summary>
    public class Response_GetAllDashBoards : ServiceResponse
    {
        public DataSet DashBoards { get; set; }
    }
}
