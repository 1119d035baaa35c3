namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The user found.
    /// </summary>
    public class Response_GetUserData : ServiceResponse
    {
        public DTO_User UserObject { get; set; }
    }
}
