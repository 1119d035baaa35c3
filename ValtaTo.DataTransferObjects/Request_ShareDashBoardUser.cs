namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Shares a dashboard with one user.
    /// </summary>
    public class Request_ShareDashBoardUser
    {
        public int UserToShareWith { get; set; }
        public int DashBoardId { get; set; }
    }
}
