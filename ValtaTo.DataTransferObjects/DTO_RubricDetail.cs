using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One range of a rubric; LowValue and HighValue are null when the range has no such bound.
    /// </summary>
    public class DTO_RubricDetail
    {
        public int RubricId { get; set; }
        public string RangeName { get; set; }
        public Helper.RubricRangeType RangeType { get; set; }
        public string Condition { get; set; }
        public float? LowValue { get; set; }
        public float? HighValue { get; set; }
    }
}
