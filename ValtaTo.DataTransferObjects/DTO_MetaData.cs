using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One metadata field as the client sees it.
    /// </summary>
    public class DTO_MetaData
    {
        public int FieldKey { get; set; }
        public string CategoryName { get; set; }
        public string FieldName { get; set; }
        public string FieldDesc { get; set; }
        public string FieldType { get; set; }
        public Helper.HLDataType DataType { get; set; }
    }
}
