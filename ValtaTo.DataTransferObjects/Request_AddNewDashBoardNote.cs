namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A new note on a dashboard.
    /// </summary>
    public class Request_AddNewDashBoardNote
    {
        public int DashBoardId { get; set; }
        public string Note { get; set; }
    }
}
