namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks to send the registration confirmation again.
    /// </summary>
    public class Request_UserSendConfirmRegistration
    {
        public string EmailAddress { get; set; }
    }
}
