namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One group of a bin and the SQL filter that selects it.
    /// </summary>
    public class DDTO_MetaDataBinDetail
    {
        public int Id { get; set; }
        public int MetaDataBinId { get; set; }
        public int GroupNumber { get; set; }
        public string DisplayText { get; set; }
        public string SqlFilter { get; set; }
    }
}
