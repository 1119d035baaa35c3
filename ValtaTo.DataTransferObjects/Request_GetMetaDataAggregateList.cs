using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the aggregate functions of one data type.
    /// </summary>
    public class Request_GetMetaDataAggregateList
    {
        public Helper.HLDataType DataType { get; set; }
    }
}
