namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the drill-through sets of one measure.
    /// </summary>
    public class Request_GetDrillThruSets
    {
        public int MeasureId { get; set; }
    }
}
