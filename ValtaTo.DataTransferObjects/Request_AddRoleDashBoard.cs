namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Gives a role a dashboard.
    /// </summary>
    public class Request_AddRoleDashBoard
    {
        public int RoleId { get; set; }
        public int DashBoardId { get; set; }
    }
}
