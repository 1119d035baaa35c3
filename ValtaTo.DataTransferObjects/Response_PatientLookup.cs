using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The patient and order found.
    /// </summary>
    public class Response_PatientLookup : ServiceResponse
    {
        public DataSet PatientData { get; set; }
    }
}
