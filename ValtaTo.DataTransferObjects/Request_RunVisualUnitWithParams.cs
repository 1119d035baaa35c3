using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Runs a visual unit defined in the request, in a viewer.
    /// </summary>
    public class Request_RunVisualUnitWithParams
    {
        public DTO_VisualUnit VisualUnit { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
    }
}
