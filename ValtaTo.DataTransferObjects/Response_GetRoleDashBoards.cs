/*
 * Response holding dashboards as a DataSet that stays null until assigned.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_GetRoleDashBoards : ServiceResponse
    {
        public System.Data.DataSet DashBoards { get; set; }
    }
}
