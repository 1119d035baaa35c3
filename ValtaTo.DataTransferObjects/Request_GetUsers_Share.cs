namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the users a dashboard can be shared with.
    /// </summary>
    public class Request_GetUsers_Share
    {
        public int DashBoardId { get; set; }
    }
}
