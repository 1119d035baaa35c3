namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A user's own rubric for one field of a visual unit.
    /// </summary>
    public class DDTO_UserVisualUnitDetail
    {
        public int UserId { get; set; }
        public int VisualUnitId { get; set; }
        public int MetaDataId { get; set; }
        public char AxisType { get; set; }
        public int RubricId { get; set; }
    }
}
