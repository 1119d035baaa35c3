namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A new password for the user with this e-mail address.
    /// </summary>
    public class Request_ChangeUserPassword
    {
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string ReenterPassword { get; set; }
    }
}
