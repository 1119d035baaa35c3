namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one dashboard.
    /// </summary>
    public class Request_GetDashBoard
    {
        public int DashBoardId { get; set; }
    }
}
