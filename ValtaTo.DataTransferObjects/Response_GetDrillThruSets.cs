using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The drill-through sets of the measure.
    /// </summary>
    public class Response_GetDrillThruSets : ServiceResponse
    {
        public List<DTO_DrillThruSetForPresentation> DrillThruSets { get; set; }
    }
}
