namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for a password reset e-mail.
    /// </summary>
    public class Request_UserInitiateResetPassword
    {
        public string EmailAddress { get; set; }
    }
}
