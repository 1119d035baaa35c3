using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One metadata field as the client sees it.
    /// </summary>
    public class DTO_MetaData
    {
        public string FieldName { get; set; }
        public Helper.HLDataType DataType { get; set; }
    }
}
