using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Keeps the viewer the signed-in user last chose for one visual unit.
    /// </summary>
    public class Request_SaveUserVisualUnitViewerType
    {
        public int VisualUnitId { get; set; }
        public Helper.VisualUnitViewerType UpdateViewerType { get; set; }
    }
}
