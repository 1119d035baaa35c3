namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Checks the guid a reset e-mail carried.
    /// </summary>
    public class Request_UserVerifyResetPassword
    {
        public string ResetGuid { get; set; }
    }
}
