namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one page of the audit trail, filtered by dates, user and message.
    /// </summary>
    public class Request_GetAuditData
    {
        public string AuditFrom { get; set; }
        public string AuditTo { get; set; }
        public int AuditUser { get; set; }
        public string AuditMessage { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
