namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One provider of the warehouse.
    /// </summary>
    public class DDTO_Provider
    {
        public int ProviderId { get; set; }
        public string FullName { get; set; }
    }
}
