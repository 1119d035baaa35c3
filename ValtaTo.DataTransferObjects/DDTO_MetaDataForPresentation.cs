using System.Collections.Generic;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One metadata field as shown to the client, with its value list when loaded.
    /// </summary>
    public class DDTO_MetaDataForPresentation
    {
        public int FieldKey { get; set; }
        public string CategoryName { get; set; }
        public string FieldName { get; set; }
        public string FieldDesc { get; set; }
        public string FieldType { get; set; }
        public Helper.HLDataType DataType { get; set; }
        public List<DDTO_MetaDataValue> ValueList { get; set; }
    }
}
