using System.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The visual unit run, its data and the viewer it was run in.
    /// </summary>
    public class Response_RunVisualUnitWithId : ServiceResponse
    {
        public DTO_VisualUnit VisualUnit { get; set; }
        public DataSet VisualUnitData { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
    }
}
