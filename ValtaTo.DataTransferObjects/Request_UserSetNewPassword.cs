namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A new password, with the guid the reset e-mail carried.
    /// </summary>
    public class Request_UserSetNewPassword
    {
        public string ResetGuid { get; set; }
        public string Password { get; set; }
        public string ReenterPassword { get; set; }
    }
}
