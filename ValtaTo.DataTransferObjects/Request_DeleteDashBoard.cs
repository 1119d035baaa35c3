namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks to delete one dashboard for the signed-in user.
    /// </summary>
    public class Request_DeleteDashBoard
    {
        public int DashBoardId { get; set; }
    }
}
