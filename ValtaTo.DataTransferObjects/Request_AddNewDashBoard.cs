namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A new dashboard for the signed-in user.
    /// </summary>
    public class Request_AddNewDashBoard
    {
        public string DashBoardName { get; set; }
        public string DashBoardDescription { get; set; }
    }
}
