using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// All visual units.
    /// </summary>
    public class Response_GetAllVisualUnits : ServiceResponse
    {
        public DataSet VisualUnits { get; set; }
    }
}
