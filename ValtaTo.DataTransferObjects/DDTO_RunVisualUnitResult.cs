using System.Collections.Generic;
using System.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// What one run of a visual unit's query returns.
    /// </summary>
    public class DDTO_RunVisualUnitResult
    {
        public Dictionary<string, List<string>> DimensionValues { get; set; }
        public int TotalRows { get; set; }
        public DataSet VisualUnitData { get; set; }
        public Helper.VisualUnitViewerType ViewerType { get; set; }
        public long DbTimeInMillisecs { get; set; }
    }
}
