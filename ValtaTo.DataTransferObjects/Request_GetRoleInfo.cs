namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one role.
    /// </summary>
    public class Request_GetRoleInfo
    {
        public int RoleId { get; set; }
    }
}
