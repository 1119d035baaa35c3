// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the patient look-up from a drill-through row.
    /// </summary>
    public class PatientBL
    {
        #region PatientLookup

        /// <summary>
        /// Method to retrieve the exams of a patient, found by MRN, accession number, patient key
        /// or filler order key. A user whose AllowPatientLookup does not hold gets a failure status.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_PatientLookup</returns>
        public Response_PatientLookup PatientLookup(Request_PatientLookup request, ServiceRequest userContext)
        {
            Response_PatientLookup response = new Response_PatientLookup();
            try
            {
                if (userContext.userObject == null || !userContext.userObject.AllowPatientLookup)
                {
                    return response;
                }
                response.PatientData = new PatientDAL().PatientLookup(request.PatientMRN, request.AccessionNumber, request.PatientKey, request.FillerOrderKey);
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion
    }
}
