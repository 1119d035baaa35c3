using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The files uploaded for the listener.
    /// </summary>
    public class Response_GetUploadedFiles : ServiceResponse
    {
        public DataSet UploadedFiles { get; set; }
    }
}
