namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Makes one drill-through set the default of a measure in a visual unit.
    /// </summary>
    public class Request_SetDrillThruSetDefaultForMeasure
    {
        public int VisualUnitId { get; set; }
        public int MeasureId { get; set; }
        public int DrillThruSetId { get; set; }
    }
}
