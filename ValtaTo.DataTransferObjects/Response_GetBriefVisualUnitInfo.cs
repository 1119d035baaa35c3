using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The short description of the visual unit.
    /// </summary>
    public class Response_GetBriefVisualUnitInfo : ServiceResponse
    {
        public DataSet VisualUnitInfo { get; set; }
    }
}
