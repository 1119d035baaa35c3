namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for some of the signed-in user's dashboards, by a comma-separated id list.
    /// </summary>
    public class Request_GetSpecificUserDashBoards
    {
        public string DashBoardIds { get; set; }
    }
}
