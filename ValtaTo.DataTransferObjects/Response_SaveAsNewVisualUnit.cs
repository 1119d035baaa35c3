using static ValtaTo.Utilities.Helper;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// DTO for SaveAsNew Visual Unit operations.
    /// </summary>
    public class Response_SaveAsNewVisualUnit : ServiceResponse
    {
        /// <summary>
        /// Stays 0 unless assigned, since this class never sets it.
        /// </summary>
        public int NewVisualUnitId { get; set; }
        public ValtaTo.Utilities.Helper.VisualUnitViewerType ViewerType { get; set; }
    }
}
