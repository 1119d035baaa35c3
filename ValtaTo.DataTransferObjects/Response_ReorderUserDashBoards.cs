namespace ValtaTo.DataTransferObjects
{
    /// <summary>DTO for reordering a user’s dashboards.</summary>
    public class Response_ReorderUserDashBoards : ServiceResponse
    {

    }
}
