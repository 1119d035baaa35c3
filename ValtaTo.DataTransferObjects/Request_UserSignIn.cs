namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The e-mail address and password a user signs in with.
    /// </summary>
    public class Request_UserSignIn
    {
        public string EmailAddress { get; set; }
        public string Password { get; set; }
    }
}
