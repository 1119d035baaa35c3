using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The user's visual unit settings.
    /// </summary>
    public class Response_GetUserVisualUnitsInfo : ServiceResponse
    {
        public DataSet UserVisualUnit { get; set; }
    }
}
