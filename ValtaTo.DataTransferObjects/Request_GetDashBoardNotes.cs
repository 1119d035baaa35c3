namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the notes of one dashboard.
    /// </summary>
    public class Request_GetDashBoardNotes
    {
        public int DashBoardId { get; set; }
    }
}
