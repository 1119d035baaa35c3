namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The status of the user.
    /// </summary>
    public class Response_UserSendConfirmRegistration : ServiceResponse
    {
        public string UserStatus { get; set; }
    }
}
