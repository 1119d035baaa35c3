using System.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The data of the visual unit run, and the viewer it was run in.
    /// </summary>
    public class Response_RunVisualUnitWithParams : ServiceResponse
    {
        public DataSet VisualUnitData { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
    }
}
