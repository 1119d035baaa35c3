namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Takes a dashboard from a role.
    /// </summary>
    public class Request_DeleteRoleDashBoard
    {
        public int RoleId { get; set; }
        public int DashBoardId { get; set; }
    }
}
