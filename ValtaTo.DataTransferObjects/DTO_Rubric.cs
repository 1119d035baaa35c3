/*
 * Data holder for a rubric. The constructor gives RubricDetailList an empty list, so callers can
 * add ranges without a null check.
 */
using System.Collections.Generic;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A rubric on one measure, with its ranges in RubricDetailList.
    /// </summary>
    public class DTO_Rubric
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int UserId { get; set; }
        public int MetaDataId { get; set; }
        public Helper.HLDataType DataType { get; set; }
        public Helper.HLAggregateFunction AggregateFunction { get; set; }
        public List<DTO_RubricDetail> RubricDetailList { get; set; }

        public DTO_Rubric()
        {
            // The setter is public, so assigning null later would undo this guarantee.
            RubricDetailList = new List<DTO_RubricDetail>();
        }
    }
}
