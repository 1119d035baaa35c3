namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One drill-through set offered for a measure.
    /// </summary>
    public class DTO_DrillThruSetForPresentation
    {
        public int Id { get; set; }
        public string SetName { get; set; }
    }
}
