using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The page of the audit trail.
    /// </summary>
    public class Response_GetAuditData : ServiceResponse
    {
        public DataSet AuditData { get; set; }
    }
}
