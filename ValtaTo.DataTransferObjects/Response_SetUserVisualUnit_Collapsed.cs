using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The user's settings of the visual unit after the change.
    /// </summary>
    public class Response_SetUserVisualUnit_Collapsed : ServiceResponse
    {
        public DataSet UserVisualUnit { get; set; }
    }
}
