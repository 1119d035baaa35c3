using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Runs one stored visual unit in a viewer, with the user's chart switch.
    /// </summary>
    public class Request_RunVisualUnitWithId
    {
        public int VisualUnitId { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
        public DTO_ChartSwitch ChartSwitch { get; set; }
    }
}
