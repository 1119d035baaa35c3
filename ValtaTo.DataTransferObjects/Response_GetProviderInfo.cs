namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The provider found.
    /// </summary>
    public class Response_GetProviderInfo : ServiceResponse
    {
        public DTO_Provider Provider { get; set; }
    }
}
