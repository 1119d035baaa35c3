using System.Collections.Generic;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user's rubric for one measure of a visual unit.
    /// </summary>
    public class Request_SaveVURubric
    {
        public int VisualUnitId { get; set; }
        public int MetaDataId { get; set; }
        public int UserRubricId { get; set; }
        public Helper.HLDataType DataType { get; set; }
        public Helper.HLAggregateFunction AggregateFunction { get; set; }
        public List<DTO_RubricDetail> UserRubricRanges { get; set; }
    }
}
