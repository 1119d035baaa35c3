namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one provider.
    /// </summary>
    public class Request_GetProviderInfo
    {
        public int ProviderId { get; set; }
    }
}
