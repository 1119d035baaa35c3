namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks to delete one user.
    /// </summary>
    public class Request_DeleteUser
    {
        public int UserId { get; set; }
    }
}
