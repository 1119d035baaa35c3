using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One aggregate function offered for a measure.
    /// </summary>
    public class DTO_MetaDataAggregate
    {
        public int Id { get; set; }
        public Helper.HLDataType DataType { get; set; }
        public string AggregateFunction { get; set; }
        public bool Default { get; set; }
    }
}
