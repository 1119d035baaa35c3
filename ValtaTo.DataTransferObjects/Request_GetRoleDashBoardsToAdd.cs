namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the dashboards one role does not have yet.
    /// </summary>
    public class Request_GetRoleDashBoardsToAdd
    {
        public int RoleId { get; set; }
    }
}
