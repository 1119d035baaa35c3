namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One value of a metadata list, as shown to the client.
    /// </summary>
    public class DTO_MetaDataValue
    {
        public int Id { get; set; }
        public int MetaDataId { get; set; }
        public string DisplayText { get; set; }
        public int DisplayOrder { get; set; }
        public string Value { get; set; }
        public int KeyValue { get; set; }
    }
}
