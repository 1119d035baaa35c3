/*
 * Code behind for an admin page that lists data load listeners and, through two static page
 * methods, lists and deletes files uploaded to a listener. Page_Load checks the RoleRead operation
 * and redirects to the access denied page when it is not allowed. It then renders the listener
 * table into the listeners_data and listeners_count controls. GetUploadedFiles and
 * DeleteUploadedFile repeat the permission check themselves and return their
 * ClientDtoResponseObject serialized as JSON by Newtonsoft.Json. The files table offers Delete
 * links, which call valtaToListeners.deleteUploadedFile, only for files whose processing has not
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;
using Newtonsoft.Json;
using ValtaTo.ServiceLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;

namespace ValtaTo.PresentationLayer
{
    public partial class manage_listeners : BaseAppPage
    {
        /// <summary>
        /// Runs on every request, postbacks included, so the listener table is rebuilt each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // validate has access
            {
                ServiceClient serviceClient = new ServiceClient();

                bool hasAccess = false;
                // Access is checked before any data is loaded.
                hasAccess = UserOperations.IsOperationAllowed(serviceClient.SignedInUserContext, Helper.HLOperation.RoleRead);

                if (!hasAccess)
                {
                    // Passing true ends the response after the redirect, so
                    // DisplayListenerListData is never reached for users without RoleRead.
                    Response.Redirect("~/app/page-access-denied.aspx", true);
                }
            }

            // SETUP ON LOAD

            // fill / refresh listeners
            DisplayListenerListData();
        }

        /// <summary>
        /// Builds the listener table and writes it, together with the listener count, into the
        /// page. It always returns true, even after an exception. On an exception only
        /// listeners_data is replaced, with a fixed message, and listeners_count keeps its markup.
        /// When the service status is not Success, neither control is written.
        /// </summary>
        protected bool DisplayListenerListData()
        {
            try
            {
                ServiceClient serviceClient = new ServiceClient();

                Request_GetListeners request_GetListeners = new Request_GetListeners();
                request_GetListeners.Available = string.Empty;

                Response_GetListeners response_GetListeners = serviceClient.GetListeners(request_GetListeners);

                if (response_GetListeners.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    List<DTO_DataLoadListener> LOCAL_ListenerInfoList = response_GetListeners.ListenerInfoList;

                    StringBuilder sbListeners = new StringBuilder();

                    // add table
                    sbListeners.Append("<table id='table_listeners' class='admin-table listener-table'>");

                    // add headers
                    sbListeners.Append("<tr class='admin-row-header'>");
                    sbListeners.Append("<td class='name'>Name</td>");
                    sbListeners.Append("<td class='type'>Type</td>");
                    sbListeners.Append("<td class='available'>In Use</td>");
                    sbListeners.Append("<td class='status'>Last Load Status</td>");
                    sbListeners.Append("<td>Actions</td>");
                    sbListeners.Append("</tr>");

                    // An empty list still produces the header row plus one 'No data sources
                    // found.' row, and the count shows 0.
                    if (LOCAL_ListenerInfoList.Count > 0)
                    {
                        // START - data sources

                        bool LOCAL_IsInUseInd;

                        // add data
                        foreach (DTO_DataLoadListener dtoListener in LOCAL_ListenerInfoList)
                        {
                            // A listener counts as in use only when Available is exactly 'Y'; any
                            // other value, null included, shows 'No' and disables the actions.
                            LOCAL_IsInUseInd = (dtoListener.Available == "Y");

                            // Row ids embed the listener Id, for example 'row_listener_7'.
                            sbListeners.AppendFormat("<tr id='row_listener_{0}' class='admin-row-data'>", dtoListener.Id);

                            // The encoded name sits above the encoded Guid in smaller text.
                            sbListeners.AppendFormat("<td><span class='large'>{0}</span><br/><span class='smaller sub-info'>{1}</span></td>",
                                                                        Helper.Encode(dtoListener.Name, Helper.EncodeType.HTMLEncode),
                                                                        Helper.Encode(dtoListener.Guid, Helper.EncodeType.HTMLEncode));
                            sbListeners.AppendFormat("<td>{0}</td>", Helper.Encode(dtoListener.Type, Helper.EncodeType.HTMLEncode));
                            sbListeners.AppendFormat("<td>{0}</td>", (LOCAL_IsInUseInd ? "Yes" : "No"));
                            // A null or empty Status on LastDataLoadProcess shows '- NOT RUN -';
                            // otherwise the status appears above the StartedOn time.
                            if (string.IsNullOrEmpty(dtoListener.LastDataLoadProcess.Status))
                            {
                                sbListeners.Append("<td>- NOT RUN -</td>");
                            }
                            else
                            {
                                sbListeners.AppendFormat("<td><span class='large'>{0}</span><br/><span class='smaller sub-info'>{1}</span></td>",
                                                                        Helper.Encode(dtoListener.LastDataLoadProcess.Status, Helper.EncodeType.HTMLEncode),
                                                                        Helper.GetDateTimeFormattedActual(dtoListener.LastDataLoadProcess.StartedOn));
                            }

                            // menu options
                            sbListeners.Append("<td>");

                            // Only in-use listeners get working links, which call
                            // valtaToListeners.showUploadFileDialog and showUploadedFilesDialog
                            // with the listener Id; other listeners get the same labels as inert
                            // links with the 'disabled' class.
                            if (LOCAL_IsInUseInd)
                            {
                                sbListeners.AppendFormat("<a href='javascript:valtaToListeners.showUploadFileDialog({0});'>Upload File</a>", dtoListener.Id);
                                sbListeners.Append("<span class='admin-menu-divider'>&bull;</span>");
                                sbListeners.AppendFormat("<a href='javascript:valtaToListeners.showUploadedFilesDialog({0});'>View Uploaded Files</a>", dtoListener.Id);
                            }
                            else
                            {
                                sbListeners.Append("<a href='javascript:void(0);' class='disabled'>Upload File</a>");
                                sbListeners.Append("<span class='admin-menu-divider'>&bull;</span>");
                                sbListeners.Append("<a href='javascript:void(0);' class='disabled'>View Uploaded Files</a>");
                            }

                            sbListeners.Append("</td>");

                            sbListeners.Append("</tr>");
                        }

                        // END - data sources
                    }
                    else
                    {
                        // WITH *NO* RECORDS
                        sbListeners.Append("<tr class='admin-row-data'>");
                        sbListeners.Append("<td colspan='6'>No data sources found.</td>");
                        sbListeners.Append("</tr>");
                    }

                    // close table
                    sbListeners.Append("</table>");

                    // stuff into div and counter
                    this.listeners_data.InnerHtml = sbListeners.ToString();
                    // The counter shows the list length, zero included.
                    this.listeners_count.InnerHtml = LOCAL_ListenerInfoList.Count.ToString();
                }
            }
            catch (Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
                // Replaces the table area with a fixed message; the exception itself was reported
                // on the line above.
                this.listeners_data.InnerHtml = "Error listing data sources. Try again later.";
            }

            return true;
        }


        /// <summary>
        /// Static page method that returns the uploaded files of one listener as a JSON string. On
        /// the normal path the response carries fileCount, the table markup in uploadedFilesAsHtml,
        /// and statusCode success. When the permission check fails or an exception is thrown, the
        /// response is serialized with only its initial values. When the service reports failure,
        /// its Status is copied into status and statusCode is not set to success.
        /// </summary>
        [WebMethod]
        public static string GetUploadedFiles(ClientDtoRequestObject.GetUploadedFiles clientDtoRequest)
        {
            ClientDtoResponseObject.GetUploadedFiles clientDtoResponse = new ClientDtoResponseObject.GetUploadedFiles();

            try
            {
                ServiceClient serviceClient = new ServiceClient();

                // Called without the page, so the page's own check is made here too
                if (!UserOperations.IsOperationAllowed(serviceClient.SignedInUserContext, Helper.HLOperation.RoleRead))
                {
                    return JsonConvert.SerializeObject(clientDtoResponse);
                }

                Request_GetUploadedFiles request_GetUploadedFiles = new Request_GetUploadedFiles();
                request_GetUploadedFiles.ListenerId = clientDtoRequest.listenerId;

                Response_GetUploadedFiles response_GetUploadedFiles = serviceClient.GetUploadedFiles(request_GetUploadedFiles);

                if (response_GetUploadedFiles.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    StringBuilder sbUploadedFiles = new StringBuilder();

                    // add table
                    sbUploadedFiles.Append("<table id='table_listeners' class='admin-table uploaded-files-table'>");

                    // add headers
                    sbUploadedFiles.Append("<tr class='admin-row-header'>");
                    sbUploadedFiles.Append("<td class='uploaded-on'>Uploaded On</td>");
                    sbUploadedFiles.Append("<td class='uploaded-by'>Uploaded By</td>");
                    sbUploadedFiles.Append("<td class='file-name'>File Name</td>");
                    sbUploadedFiles.Append("<td class='processed-on'>Processed On</td>");
                    sbUploadedFiles.Append("<td class='status'>Processed Status</td>");
                    sbUploadedFiles.Append("<td>Actions</td>");
                    sbUploadedFiles.Append("</tr>");

                    // upload file count
                    clientDtoResponse.fileCount = Helper.GetDataSetRowCount(response_GetUploadedFiles.UploadedFiles);

                    if (clientDtoResponse.fileCount > 0)
                    {
                        // get all user details for usernames
                        DataSet DS_Users = null;

                        Request_GetAllUsers request_GetAllUsers = new Request_GetAllUsers();

                        // All users are fetched once, and only when there are files, then reused
                        // for every row. If that call fails, DS_Users stays null and every
                        // uploader is shown by id.
                        Response_GetAllUsers response_GetAllUsers = serviceClient.GetAllUsers(request_GetAllUsers);

                        if (response_GetAllUsers.Status.OperationStatus == MessageStatus.StatusType.Success)
                        {
                            DS_Users = response_GetAllUsers.Users;
                        }

                        int LOCAL_UploadFileId;
                        string LOCAL_UserName;
                        DataRow[] LOCAL_ROWS;

                        // add data
                        foreach (DataRow rowUploadedFile in Helper.GetDataSetRows(response_GetUploadedFiles.UploadedFiles))
                        {
                            // The id feeds both the row id and the Delete link.
                            LOCAL_UploadFileId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(rowUploadedFile, "UploadFileId"));

                            sbUploadedFiles.AppendFormat("<tr id='row_file_{0}' class='admin-row-data'>", LOCAL_UploadFileId);

                            sbUploadedFiles.AppendFormat("<td>{0}</td>",
                                                            Helper.GetDateTimeFormattedActual(Helper.ConvertToDateTime_AllowNull(Helper.GetDataRowFieldValue(rowUploadedFile, "UploadedOn"))));

                            LOCAL_UserName = string.Empty;
                            if (DS_Users != null)
                            {
                                // Finds the uploader in the first users table with a filter such
                                // as 'Id = 12', built from the row's UserId; the first match
                                // supplies the first and last name.
                                LOCAL_ROWS = DS_Users.Tables[0].Select(string.Format("Id = {0}", Helper.GetDataRowFieldValue(rowUploadedFile, "UserId")));

                                if (LOCAL_ROWS.Count() > 0)
                                {
                                    LOCAL_UserName = string.Format("{0} {1}",
                                                                    Helper.GetDataRowFieldValue(LOCAL_ROWS[0], "FirstName"),
                                                                    Helper.GetDataRowFieldValue(LOCAL_ROWS[0], "LastName"));
                                }
                            }

                            // With no match, or no user list, the cell shows 'Id: ' and the
                            // encoded UserId, for example 'Id: 12'.
                            if (string.IsNullOrEmpty(LOCAL_UserName))
                            {
                                sbUploadedFiles.AppendFormat("<td>Id: {0}</td>", Helper.Encode(Helper.GetDataRowFieldValue(rowUploadedFile, "UserId"), Helper.EncodeType.HTMLEncode));
                            }
                            else
                            {
                                sbUploadedFiles.AppendFormat("<td>{0}</td>", Helper.Encode(LOCAL_UserName, Helper.EncodeType.HTMLEncode));
                            }

                            // The encoded original file name sits above the encoded load file
                            // name.
                            sbUploadedFiles.AppendFormat("<td><span class='large'>{0}</span><br/><span class='smaller sub-info'>{1}</span></td>",
                                                            Helper.Encode(Helper.GetDataRowFieldValue(rowUploadedFile, "OriginalFileName"), Helper.EncodeType.HTMLEncode),
                                                            Helper.Encode(Helper.GetDataRowFieldValue(rowUploadedFile, "LoadFileName"), Helper.EncodeType.HTMLEncode));

                            sbUploadedFiles.AppendFormat("<td>{0}</td>",
                                                            Helper.GetDateTimeFormattedActual(Helper.ConvertToDateTime_AllowNull(Helper.GetDataRowFieldValue(rowUploadedFile, "EndedOn"))));

                            string LOCAL_UploadFileStatus = Helper.GetDataRowFieldValue(rowUploadedFile, "Status");

                            // The status is compared after ToUpper, so 'Started' and 'STARTED'
                            // both count as unfinished, as does a null or empty status.
                            if (string.IsNullOrEmpty(LOCAL_UploadFileStatus)
                                    || LOCAL_UploadFileStatus.ToUpper() == "STARTED")
                            {
                                // always means it may still be processing ....

                                sbUploadedFiles.Append("<td>-</td>");

                                sbUploadedFiles.Append("<td>");
                                // Only unfinished files get a Delete link, which passes the
                                // listener id taken from the request together with this file's id.
                                sbUploadedFiles.AppendFormat("<a href='javascript:valtaToListeners.deleteUploadedFile({0}, {1});'>Delete</a>", clientDtoRequest.listenerId, LOCAL_UploadFileId);
                                sbUploadedFiles.Append("</td>");
                            }
                            else
                            {
                                // always means it was done processing at the end of our process (with error or success) ...

                                sbUploadedFiles.AppendFormat("<td>{0}</td>", Helper.Encode(LOCAL_UploadFileStatus, Helper.EncodeType.HTMLEncode));

                                // Finished files, whatever their status text, get an empty actions
                                // cell.
                                sbUploadedFiles.Append("<td>");
                                // *** NO DELETES!!! ***
                                sbUploadedFiles.Append("</td>");
                            }

                            sbUploadedFiles.Append("</tr>");
                        }
                    }
                    else
                    {
                        // WITH *NO* RECORDS
                        sbUploadedFiles.Append("<tr class='admin-row-data'>");
                        sbUploadedFiles.Append("<td colspan='6'>No files found.</td>");
                        sbUploadedFiles.Append("</tr>");
                    }

                    // close table
                    sbUploadedFiles.Append("</table>");

                    clientDtoResponse.uploadedFilesAsHtml = sbUploadedFiles.ToString();

                    // Set only after the table is complete, so a client seeing success also has
                    // fileCount and uploadedFilesAsHtml.
                    clientDtoResponse.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // The service status is passed back as received, and statusCode keeps its
                    // initial value.
                    clientDtoResponse.status = response_GetUploadedFiles.Status;
                }
            }
            catch (Exception exception)
            {
                // The exception is reported and the response is still serialized, carrying
                // whatever fields were set before the failure.
                ErrorHandler.Instance.UIHandleError(exception);
            }

            return JsonConvert.SerializeObject(clientDtoResponse);
        }

        /// <summary>
        /// Static page method that asks the service to delete one uploaded file, identified by
        /// listener id and upload file id, and returns the response as JSON. It applies the same
        /// RoleRead check as the page, and on denial or exception the response keeps its initial
        /// values. On a service failure the status is copied in, and only a Success status sets
        /// statusCode to success.
        /// </summary>
        [WebMethod]
        public static string DeleteUploadedFile(ClientDtoRequestObject.DeleteUploadedFile clientDtoRequest)
        {
            ClientDtoResponseObject.DeleteUploadedFile clientDtoResponse = new ClientDtoResponseObject.DeleteUploadedFile();

            try
            {
                ServiceClient serviceClient = new ServiceClient();

                // Called without the page, so the page's own check is made here too
                if (!UserOperations.IsOperationAllowed(serviceClient.SignedInUserContext, Helper.HLOperation.RoleRead))
                {
                    return JsonConvert.SerializeObject(clientDtoResponse);
                }

                Request_DeleteUploadedFile request_DeleteUploadedFile = new Request_DeleteUploadedFile();
                request_DeleteUploadedFile.ListenerId = clientDtoRequest.listenerId;
                request_DeleteUploadedFile.UploadFileId = clientDtoRequest.uploadFileId;

                // The file's processing status is not checked here; only the page's table limits
                // Delete links to unfinished files.
                Response_DeleteUploadedFile response_DeleteUploadedFile = serviceClient.DeleteUploadedFile(request_DeleteUploadedFile);

                if (response_DeleteUploadedFile.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    clientDtoResponse.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // The service status is passed back as received, leaving statusCode at its
                    // initial value.
                    clientDtoResponse.status = response_DeleteUploadedFile.Status;
                }
            }
            catch (Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
            }

            return JsonConvert.SerializeObject(clientDtoResponse);
        }
    }
}
