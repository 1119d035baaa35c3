namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One provider found by a provider search.
    /// </summary>
    public class DTO_Provider
    {
        public int ProviderId { get; set; }
        public string FullName { get; set; }
    }
}
