namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A user's own filter value for one metadata field.
    /// </summary>
    public class DDTO_MetaDataUserAttribute
    {
        public int MetaDataId { get; set; }
        public int UserId { get; set; }
        public string FilterValue { get; set; }
    }
}
