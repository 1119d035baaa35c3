using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The user's settings of the visual unit.
    /// </summary>
    public class Response_GetSpecificUserVisualUnitInfo : ServiceResponse
    {
        public DataSet UserVisualUnit { get; set; }
    }
}
