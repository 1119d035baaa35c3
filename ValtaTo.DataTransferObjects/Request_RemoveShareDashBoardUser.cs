namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Stops sharing a dashboard with one user.
    /// </summary>
    public class Request_RemoveShareDashBoardUser
    {
        public int UserSharedWith { get; set; }
        public int DashBoardId { get; set; }
    }
}
