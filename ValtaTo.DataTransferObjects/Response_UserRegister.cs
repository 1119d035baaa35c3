namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The status of the registered user.
    /// </summary>
    public class Response_UserRegister : ServiceResponse
    {
        public string UserStatus { get; set; }
    }
}
