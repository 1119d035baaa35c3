using System;
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the audit trail: writing an audit row and reading them back filtered.
    /// </summary>
    public class AuditBL
    {
        /// <summary>
        /// Records one audit row at the current local time. Failures surface only as exceptions.
        /// </summary>
        public bool AddAudit(int userId, Helper.AuditType auditType, string auditMessage)
        {
            AuditDAL auditDAL = new AuditDAL();
            return auditDAL.AddAudit(userId, auditType, auditMessage, DateTime.Now) > 0;
        }

        /// <summary>
        /// One page of audit rows. AuditFrom and AuditTo are dates (an empty one is no bound) and
        /// both days are included; an AuditUser below 1 means every user, and the message matches
        /// any part of the audit message.
        /// </summary>
        public Response_GetAuditData GetAuditData(Request_GetAuditData request, ServiceRequest userContext)
        {
            Response_GetAuditData response = new Response_GetAuditData();
            try
            {
                DateTime? auditedFrom = Helper.ConvertToDateTime_AllowNull(request.AuditFrom ?? "");
                DateTime? auditedTo = Helper.ConvertToDateTime_AllowNull(request.AuditTo ?? "");
                if (auditedTo.HasValue)
                {
                    auditedTo = auditedTo.Value.Date.AddDays(1);
                }

                AuditDAL auditDAL = new AuditDAL();
                response.AuditData = auditDAL.GetAuditData(auditedFrom, auditedTo, request.AuditUser, request.AuditMessage,
                    request.PageNumber, request.PageSize);
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }
            return response;
        }
    }
}
