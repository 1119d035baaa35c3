using System.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// What BuildVisualUnitData needs to render a visual unit's data as a table.
    /// </summary>
    public class DTO_BuildVisualUnitDataInput
    {
        public int VisualUnitId { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
        public DTO_VisualUnit VisualUnit { get; set; }
        public DataSet VisualUnitData { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public bool GrandTotal { get; set; }
    }
}
