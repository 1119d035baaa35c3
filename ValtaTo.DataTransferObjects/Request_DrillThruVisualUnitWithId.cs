using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for the rows behind one data point of a visual unit, one page at a time.
    /// </summary>
    public class Request_DrillThruVisualUnitWithId
    {
        public int VisualUnitId { get; set; }
        public int MeasureId { get; set; }
        public int DrillThruSetId { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public List<DTO_VisualUnitDrillThruValue> DrillThruValues { get; set; }
        public bool DrillThruForExport { get; set; }
    }
}
