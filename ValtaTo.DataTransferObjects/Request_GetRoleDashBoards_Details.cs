namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the dashboards of one role.
    /// </summary>
    public class Request_GetRoleDashBoards_Details
    {
        public int RoleId { get; set; }
    }
}
