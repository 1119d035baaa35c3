using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// New default viewer of one visual unit.
    /// </summary>
    public class Request_ChangeVUDefaults
    {
        public int VisualUnitId { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
    }
}
