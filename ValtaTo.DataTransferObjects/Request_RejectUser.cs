namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks to reject one registered user.
    /// </summary>
    public class Request_RejectUser
    {
        public int UserId { get; set; }
    }
}
