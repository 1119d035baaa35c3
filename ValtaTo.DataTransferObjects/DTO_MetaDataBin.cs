using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A bin (grouping) of a metadata field; Id 0 means the field is not binned.
    /// </summary>
    public class DTO_MetaDataBin
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Helper.SqlDataType SqlDataType { get; set; }
        public string FieldNameSuffix { get; set; }
    }
}
