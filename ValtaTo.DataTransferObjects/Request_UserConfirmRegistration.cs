namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Confirms a registration by the guid the e-mail carried.
    /// </summary>
    public class Request_UserConfirmRegistration
    {
        public string ConfirmGuid { get; set; }
    }
}
