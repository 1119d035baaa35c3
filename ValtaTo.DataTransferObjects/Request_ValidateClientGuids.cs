namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The guids a data-load client sends to identify itself.
    /// </summary>
    public class Request_ValidateClientGuids
    {
        public string CustomerGuid { get; set; }
        public string SiteGuid { get; set; }
        public string ServerGuid { get; set; }
        public string ListenerGuid { get; set; }
    }
}
