using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One aggregate function allowed for a data type, with its SQL.
    /// </summary>
    public class DDTO_MetaDataAggregate
    {
        public int Id { get; set; }
        public Helper.HLDataType DataType { get; set; }
        public string AggregateFunction { get; set; }
        public string SqlAggregateFunction { get; set; }
        public bool Default { get; set; }
    }
}
