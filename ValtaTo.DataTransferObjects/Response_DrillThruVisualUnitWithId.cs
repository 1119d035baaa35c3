using System.Collections.Generic;
using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The rows behind the data point, their fields and the total row count.
    /// </summary>
    public class Response_DrillThruVisualUnitWithId : ServiceResponse
    {
        public DataSet DrillThruData { get; set; }
        public List<DTO_MetaData> DrillThruMetaDataFields { get; set; }
        public int TotalRows { get; set; }
    }
}
