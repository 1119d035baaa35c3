using System;
using System.Data;
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the application settings kept in the database (TempFolder,
    /// GoogleAnalytics, ApplicationName, PatientLookup...), as opposed to the web.config ones.
    /// </summary>
    public class AppSettingBL
    {
        /// <summary>
        /// The value of the named setting. An unknown name leaves the status at Failure and the value
        /// null.
        /// </summary>
        public Response_GetAppSetting GetAppSetting(Request_GetAppSetting request)
        {
            Response_GetAppSetting response = new Response_GetAppSetting();
            try
            {
                AppSettingDAL appSettingDAL = new AppSettingDAL();
                DataSet appSetting = appSettingDAL.GetAppSetting(request.Name);

                if (Helper.GetDataSetRowCount(appSetting) > 0)
                {
                    response.Value = Helper.GetDataSetFieldValue(appSetting, "Value");
                    response.Status.OperationStatus = MessageStatus.StatusType.Success;
                }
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
