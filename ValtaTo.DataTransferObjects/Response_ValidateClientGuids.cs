namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The ids the client guids stand for; -1 where a guid matched nothing.
    /// </summary>
    public class Response_ValidateClientGuids : ServiceResponse
    {
        public int CustomerId { get; set; }
        public int SiteId { get; set; }
        public int ServerId { get; set; }
        public int ListenerId { get; set; }
    }
}
