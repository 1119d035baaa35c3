/*
 * Response carrying a DataSet of dashboards, null until a caller sets it.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_GetRoleDashBoardsToAdd : ServiceResponse
    {
        public System.Data.DataSet DashBoards { get; set; }
    }
}
