namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one user.
    /// </summary>
    public class Request_GetUserData
    {
        public int OtherUserId { get; set; }
    }
}
