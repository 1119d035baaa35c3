namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The value of the setting asked for.
    /// </summary>
    public class Response_GetAppSetting : ServiceResponse
    {
        public string Value { get; set; }
    }
}
