using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One axis, measure or filter of a visual unit, with its field, bin, rubrics and targets.
    /// </summary>
    public class DTO_VisualUnitDetail
    {
        public int Id { get; set; }
        public int MetaDataId { get; set; }
        public DTO_MetaData MetaData { get; set; }
        public DTO_MetaDataBin MetaDataBin { get; set; }
        public Helper.HLAggregateFunction AggregateFunction { get; set; }
        public string AggregateFunctionName { get; set; }
        public DTO_Rubric Rubric { get; set; }
        public DTO_Rubric UserRubric { get; set; }
        public int UserTargetId { get; set; }
        public DTO_Target UserTarget { get; set; }
        public int DefaultTargetId { get; set; }
        public DTO_Target DefaultTarget { get; set; }
        public string FilterValue { get; set; }
        public string FilterDisplayText { get; set; }
        public int FilterValueListId { get; set; }
        public bool IsSelected { get; set; }
        public int DrillThruSetId { get; set; }

        /// <summary>
        /// The bin and both rubrics start empty (bin Id 0 means not binned), so callers can read
        /// them without a null check.
        /// </summary>
        public DTO_VisualUnitDetail()
        {
            MetaDataBin = new DTO_MetaDataBin();
            Rubric = new DTO_Rubric();
            UserRubric = new DTO_Rubric();
        }
    }
}
