/*
 * Builds response objects for the customer-level calls by querying CustomerDAL and ListenerDAL and
 * copying the returned rows into DTOs. ValidateClientGuids resolves a chain of guids to ids.
 * GetListeners lists the listeners of the customer named in app settings, and adds each one's
 * default program and latest load. Each method creates its own data-access objects, so no state is
 * shared between calls. Neither method sets a Failure status: an exception goes to ErrorHandler
 * and is rethrown.
 */
using System;
using System.Data;
using System.Transactions;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;

namespace ValtaTo.BusinessLayer
{
    public class CustomerBL
    {
        /// <summary>
        /// Resolves each guid in turn, scoping each lookup by the id found at the level above. The
        /// order customer, site, server, listener matters, since each call needs the previous id.
        /// </summary>
        public Response_ValidateClientGuids ValidateClientGuids(Request_ValidateClientGuids request)
        {
            Response_ValidateClientGuids response = new Response_ValidateClientGuids();
            try
            {
                CustomerDAL customerDAL = new CustomerDAL();

                // Each returned id is passed unchanged as the scope for the next lookup. Nothing
                // between the four calls checks an id or stops the chain early.
                response.CustomerId = customerDAL.IsValidCustomer(request.CustomerGuid);
                response.SiteId = customerDAL.IsValidSite(request.SiteGuid, response.CustomerId);
                response.ServerId = customerDAL.IsValidServer(request.ServerGuid, response.SiteId);
                response.ListenerId = customerDAL.IsValidListener(request.ListenerGuid, response.ServerId);
                // Success only means the lookups ran. Callers must check each returned id to learn
                // whether a guid matched.
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                // A bare throw keeps the original stack trace. The caller gets the exception,
                // never a partly filled response.
                throw;
            }

            return response;
        }

        /// <summary>
        /// Gets a list of listeners
        /// </summary>
        public Response_GetListeners GetListeners(Request_GetListeners request, ServiceRequest userContext)
        {
            Response_GetListeners response = new Response_GetListeners();

            try
            {
                int signedInUserId = userContext.SignedInUserId;
                CustomerDAL customerDAL = new CustomerDAL();
                ListenerDAL listenerDAL = new ListenerDAL();

                // The customer comes from the AppCustomerGuid app setting, not from the request.
                // Only request.Available is passed through to the query.
                DataSet listeners = customerDAL.GetListeners(Helper.GetConfigurationAppSetting(Helper.AppSetting.AppCustomerGuid), request.Available);

                // Each listener costs two more queries, one for its default program and one for
                // its latest load, so the call count grows with the number of listeners.
                foreach (DataRow listenerRowItem in Helper.GetDataSetRows(listeners))
                {
                    // The id is converted once and reused for both per-listener queries and as
                    // ListenerId on the child DTOs.
                    int listenerId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(listenerRowItem, "Id"));

                    DTO_DataLoadListener dataLoadListener = new DTO_DataLoadListener();
                    dataLoadListener.Id = listenerId;
                    dataLoadListener.Name = Helper.GetDataRowFieldValue(listenerRowItem, "Name");
                    dataLoadListener.Guid = Helper.GetDataRowFieldValue(listenerRowItem, "Guid");
                    dataLoadListener.Type = Helper.GetDataRowFieldValue(listenerRowItem, "Type");
                    dataLoadListener.Available = Helper.GetDataRowFieldValue(listenerRowItem, "Available");

                    DataSet listenerProgram = listenerDAL.GetDefaultListenerProgram(listenerId);

                    // GetDataSetFieldValue reads from the query's result set rather than a
                    // specific row, so at most one program is added for each listener.
                    // ListenerProgramList is otherwise left as constructed.
                    if (Helper.GetDataSetRowCount(listenerProgram) > 0)
                    {
                        DTO_DataLoadListenerProgram listenerProgramItem = new DTO_DataLoadListenerProgram();
                        listenerProgramItem.Id = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(listenerProgram, "Id"));
                        listenerProgramItem.ListenerId = listenerId;
                        listenerProgramItem.Guid = Helper.GetDataSetFieldValue(listenerProgram, "Guid");
                        listenerProgramItem.Available = Helper.GetDataSetFieldValue(listenerProgram, "Available");
                        listenerProgramItem.IsDefault = Helper.GetDataSetFieldValue(listenerProgram, "IsDefault");
                        listenerProgramItem.LoadFileSourcePath = Helper.GetDataSetFieldValue(listenerProgram, "LoadFileSourcePath");
                        listenerProgramItem.LoadLogFileSourcePath = Helper.GetDataSetFieldValue(listenerProgram, "LoadLogFileSourcePath");
                        listenerProgramItem.LoadFileDownloadPath = Helper.GetDataSetFieldValue(listenerProgram, "LoadFileDownloadPath");
                        listenerProgramItem.LoadFileProcessPath = Helper.GetDataSetFieldValue(listenerProgram, "LoadFileProcessPath");
                        dataLoadListener.ListenerProgramList.Add(listenerProgramItem);
                    }

                    DataSet listenerDataLoadProcess = listenerDAL.GetLatestProcessInfo(listenerId);

                    // A listener with no load history keeps LastDataLoadProcess unset, and is
                    // still added to the list.
                    if (Helper.GetDataSetRowCount(listenerDataLoadProcess) > 0)
                    {
                        DTO_DataLoadProcess listenerLatestProcess = new DTO_DataLoadProcess();
                        listenerLatestProcess.Id = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(listenerDataLoadProcess, "Id"));
                        listenerLatestProcess.ListenerId = listenerId;
                        listenerLatestProcess.LoadNumber = Helper.ConvertToLong(Helper.GetDataSetFieldValue(listenerDataLoadProcess, "LoadNumber"));
                        // StartedOn and EndedOn may be null, for example while a load is still
                        // running.
                        listenerLatestProcess.StartedOn = Helper.ConvertToDateTime_AllowNull(Helper.GetDataSetFieldValue(listenerDataLoadProcess, "StartedOn"));
                        listenerLatestProcess.EndedOn = Helper.ConvertToDateTime_AllowNull(Helper.GetDataSetFieldValue(listenerDataLoadProcess, "EndedOn"));
                        listenerLatestProcess.Status = Helper.GetDataSetFieldValue(listenerDataLoadProcess, "Status");
                        listenerLatestProcess.Message = Helper.GetDataSetFieldValue(listenerDataLoadProcess, "Message");
                        dataLoadListener.LastDataLoadProcess = listenerLatestProcess;
                    }

                    // The listener is added whether or not a program or a load process was found
                    // for it.
                    response.ListenerInfoList.Add(dataLoadListener);
                }

                // Success is set only after every listener has been built. An exception for any
                // single listener discards the whole list, because it is rethrown.
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception ex)
            {
                // Errors are passed to ErrorHandler before the rethrow, the same way as in
                // ValidateClientGuids.
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }

            return response;
        }
    }
}
