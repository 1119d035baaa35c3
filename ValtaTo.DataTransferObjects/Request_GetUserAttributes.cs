namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The user whose saved values are read; 0 or less is the signed-in user.
    /// </summary>
    public class Request_GetUserAttributes
    {
        public int UserId { get; set; }
    }
}
