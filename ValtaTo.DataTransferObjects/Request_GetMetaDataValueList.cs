namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the values of one field whose text contains FilterValueText.
    /// </summary>
    public class Request_GetMetaDataValueList
    {
        public int MetaDataId { get; set; }
        public string FilterValueText { get; set; }
    }
}
