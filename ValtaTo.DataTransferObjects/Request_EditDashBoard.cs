namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// New name and description of one dashboard.
    /// </summary>
    public class Request_EditDashBoard
    {
        public int DashBoardId { get; set; }
        public string DashBoardName { get; set; }
        public string DashBoardDescription { get; set; }
    }
}
