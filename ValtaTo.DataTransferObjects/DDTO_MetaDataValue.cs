using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One value of a metadata list, with the SQL filter it stands for.
    /// </summary>
    public class DDTO_MetaDataValue
    {
        public int Id { get; set; }
        public int MetaDataId { get; set; }
        public Helper.HLDataType DataType { get; set; }
        public string DisplayText { get; set; }
        public string Value { get; set; }
        public string SqlFilter { get; set; }
    }
}
