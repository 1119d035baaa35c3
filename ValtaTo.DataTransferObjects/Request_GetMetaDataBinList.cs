namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the bins of one field.
    /// </summary>
    public class Request_GetMetaDataBinList
    {
        public int MetaDataId { get; set; }
    }
}
