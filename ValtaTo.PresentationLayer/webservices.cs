/*
 * Exposes the workspace's dashboard, note, sharing and visual-unit operations as script-callable
 * web methods, each returning a JSON string. Each web method takes the same path: it builds a new
 * ServiceClient, copies the client request DTO onto a service request, calls the service, and
 * fills the response DTO and its success statusCode only when OperationStatus is Success. An
 * exception goes to ErrorHandler.Instance.UIHandleError, and the default response is still
 * serialized. Several methods return HTML fragments whose element ids tie the markup to the
 * valtaToWorkspace script calls inside it. ExploreVisualUnit and CreateVisualUnit yield temporary
 * ids that RunVisualUnitWithId runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Web.Script.Services;
using System.Linq;

using ValtaTo.ServiceLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;

using Newtonsoft.Json;
using System.Drawing.Imaging;


namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// Summary description for ServiceWrappers-XmlHttpRequest
    /// </summary>
    [System.Web.Services.WebService(Namespace = "https://services.example/app/homewebservices")]
    [System.Web.Services.WebServiceBinding(ConformsTo = System.Web.Services.WsiProfiles.BasicProfile1_1)]
    [System.Web.Script.Services.ScriptService]
    public partial class webservices : System.Web.Services.WebService
    {
        private const string VUCacheKey = "Cache_RunVU_";

        /// <summary>
        /// Returns the first table of the user's visual unit settings for one dashboard. If the
        /// status is not Success, or on any exception, the default response is serialized without a
        /// success code.
        /// </summary>
        [WebMethod]
        public string GetUserVisualUnitsInfo(ClientDtoRequestObject.GetUserVisualUnitsInfo clientDtoRequest)
        {
            // The response object is created before the try block, so the serialize call at the
            // end always has an object to write. When the call fails or throws, it goes out with
            // whatever defaults its type gives. Every web method below repeats this arrangement.
            ClientDtoResponseObject.GetUserVisualUnitsInfo responseData = new ClientDtoResponseObject.GetUserVisualUnitsInfo();

            try
            {
                ServiceClient client = new ServiceClient();

                Request_GetUserVisualUnitsInfo request = new Request_GetUserVisualUnitsInfo();
                // Only the dashboard id is forwarded. The service decides which user's settings
                // come back, since no user id is passed from the client.
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetUserVisualUnitsInfo response = client.GetUserVisualUnitsInfo(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // Only the first table of the returned DataSet is sent on. A DataSet with no
                    // tables makes this indexer throw, and the catch then leaves statusCode unset.
                    responseData.userVisualUnitsInfo = response.UserVisualUnit.Tables[0];
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                // The exception is handed off and not rethrown, so control falls through to the
                // serialize call. The caller gets a normal JSON string whose statusCode was never
                // set to success.
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Returns the first table of the dashboard's visual units as JSON. Any other status, or
        /// any exception, leaves visualUnitsInfo and statusCode at their defaults.
        /// </summary>
        [WebMethod]
        public string GetDashBoardVisualUnits(ClientDtoRequestObject.GetDashBoardVUs clientDtoRequest)
        {
            ClientDtoResponseObject.GetDashBoardVUs responseData = new ClientDtoResponseObject.GetDashBoardVUs();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_GetDashBoardVisualUnits request = new Request_GetDashBoardVisualUnits();
                // The dashboard id from the client is the only input to the service request.
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetDashBoardVisualUnits response = client.GetDashBoardVisualUnits(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // As in GetUserVisualUnitsInfo, only the first table is used, and a DataSet
                    // without tables throws into the catch.
                    responseData.visualUnitsInfo = response.DashBoardVUs.Tables[0];
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Stores whether one visual unit is shown collapsed or expanded for the user, and returns
        /// the unit's updated settings row set.
        /// </summary>
        [WebMethod]
        public string DoExpColVisualUnit(ClientDtoRequestObject.DoExpColVisualUnit clientDtoRequest)
        {
            ClientDtoResponseObject.DoExpColVisualUnit responseData = new ClientDtoResponseObject.DoExpColVisualUnit();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_SetUserVisualUnit_Collapsed request = new Request_SetUserVisualUnit_Collapsed();
                request.VisualUnitId = clientDtoRequest.visualUnitId;
                // An expCol equal to 0 stores "Y" and any other value stores "N". For example,
                // expCol 0 gives Collapsed "Y", while expCol 1 or 2 gives "N", so only the value 0
                // marks the unit as collapsed.
                request.Collapsed = (clientDtoRequest.expCol.Equals(0)) ? "Y" : "N";

                Response_SetUserVisualUnit_Collapsed response = client.SetUserVisualUnit_Collapsed(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // The returned table carries the settings of this one unit after the change,
                    // which the client can apply without reloading the dashboard.
                    responseData.specificUserVisualUnitInfo = response.UserVisualUnit.Tables[0];
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Builds the dashboard's notes as a complete HTML table and returns it together with the
        /// number of notes. Only notes written by the signed-in user get a Delete link.
        /// </summary>
        [WebMethod]
        public string GetDashBoardNotes(ClientDtoRequestObject.GetDashBoardNotes clientDtoRequest)
        {
            ClientDtoResponseObject.GetDashBoardNotes responseData = new ClientDtoResponseObject.GetDashBoardNotes();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                // The builder is filled only on a Success status; otherwise dashBoardNotesData is
                // never assigned.
                StringBuilder sbResult = new StringBuilder();

                Request_GetDashBoardNotes request = new Request_GetDashBoardNotes();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetDashBoardNotes response = client.GetDashBoardNotes(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // This is the current user
                    int userId = response.UserId;

                    // These are the notes for the dashboard
                    DataSet dataSet = response.DashBoardNotes;

                    // The count decides between real note rows and the single placeholder row
                    // below. It is also returned to the client as dashBoardNotesCount.
                    int count = Helper.GetDataSetRowCount(dataSet);

                    // Styling done in CSS
                    sbResult.Append("<table id='table_dashboard_notes' class='db-notes-table'>"); 

                    if (count > 0)
                    {
                        // The current time is read once, before the loop, so that every note's
                        // relative age is measured from the same instant, however long the loop
                        // takes.
                        DateTime nowDate = DateTime.Now;

                        foreach (DataRow row in Helper.GetDataSetRows(dataSet))
                        {
                            // The note id becomes part of the row id and the delete link id. That
                            // lets the client find and remove the row after DeleteDashBoardNote
                            // succeeds.
                            string noteId = Helper.ConvertToString(row["Id"]);
                            // A null FirstName or LastName column yields DBNull, whose ToString is
                            // an empty string, so the name can end up with a leading or trailing
                            // space instead of throwing.
                            string userName = row["FirstName"].ToString() + " " + row["LastName"].ToString();
                            DateTime createdOn = Helper.ConvertToDateTime(row["CreatedOn"]);
                            string createdOnFull = Helper.GetDateTimeFormattedFull(createdOn);
                            // The difference is computed between nowDate and the note's creation
                            // time. The full form goes into the title attribute and shows on
                            // hover.
                            string createdOnDiff = Helper.GetDateTimeFormattedDiff(nowDate, createdOn);

                            // <tr id="row_dashboard_note_5">
                            sbResult.AppendFormat("<tr id='row_dashboard_note_{0}'>", noteId);

                            // The user name is HTML-encoded before insertion. Both date strings
                            // come from Helper and are inserted as returned.
                            sbResult.AppendFormat("<td class='db-note-name'><div>{0}</div><div class='smaller sub-info' title='{1}'>{2}</div></td>", Helper.Encode(userName, Helper.EncodeType.HTMLEncode), createdOnFull, createdOnDiff);

                            // Line breaks of the encoded note are replaced with <br />
                            sbResult.AppendFormat("<td class='db-note-note'>{0}</td>", Helper.ConvertBreaks(Helper.Encode(row["Note"].ToString(), Helper.EncodeType.HTMLEncode)));

                            // Only the author of a note can delete it
                            if (Helper.ConvertToInt32(row["UserId"]) == userId)
                            {
                                // The note id appears twice: once in the link id and once,
                                // unquoted, as the argument of showDeleteDashBoardNoteDialog, so
                                // it has to be numeric for the script call to parse. For example,
                                // note id 5 gives link id link_delete_dashboard_note_5 and the
                                // call showDeleteDashBoardNoteDialog(5).
                                sbResult.AppendFormat("<td class='db-note-actions'><a id='link_delete_dashboard_note_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.showDeleteDashBoardNoteDialog({1}); return false;'>Delete</a></td>", noteId, noteId);
                            }
                            else
                            {
                                // No delete option
                                sbResult.Append("<td class='db-note-actions'>&nbsp;</td>");
                            }

                            // </tr>
                            sbResult.Append("</tr>");

                        }
                    }
                    else
                    {
                        // This <tr> is the ready-to-empty indicator for the jquery functions
                        sbResult.Append("<tr id='row_dashboard_note_0'>");
                        // The placeholder row uses id 0, so the client can tell it apart from any
                        // real note row.
                        sbResult.Append("</tr>");
                    }

                    // The table is closed on both branches, so the fragment is well formed whether
                    // or not there are notes.
                    sbResult.Append("</table>");

                    // The count is zero when only the placeholder row is present. This lets the
                    // caller tell an empty table from a table of notes without inspecting the
                    // HTML.
                    responseData.dashBoardNotesCount = count;

                    responseData.dashBoardNotesData = sbResult.ToString();
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        [WebMethod]
        public string AddNewDashBoardNote(ClientDtoRequestObject.AddNewDashBoardNote clientDtoRequest)
        {
            // Adds one note to the dashboard and returns the new note's table row in the same
            // markup GetDashBoardNotes produces. The client can append the row to the existing
            // table.
            ClientDtoResponseObject.AddNewDashBoardNote responseData = new ClientDtoResponseObject.AddNewDashBoardNote();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_AddNewDashBoardNote request = new Request_AddNewDashBoardNote();
                request.DashBoardId = clientDtoRequest.dashBoardId;
                // The note text goes to the service exactly as received. Encoding happens only
                // when it is written into the HTML row below.
                request.Note = clientDtoRequest.dashBoardNote;

                Response_AddNewDashBoardNote response = client.AddNewDashBoardNote(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // id takes on the role of noteId for DELETING it if that's the case
                    string noteId = Helper.ConvertToString(response.DashBoardNoteId);

                    // ideally the response should provide the userName along with createdOn
                    string userName = "(unknown)";

                    // A second service call fetches the signed-in user's own record to get a
                    // display name. It uses the id held in client.SignedInUserContext, not
                    // anything sent by the client.
                    Request_GetUserData requestUserData = new Request_GetUserData();
                    requestUserData.OtherUserId = client.SignedInUserContext.SignedInUserId;
                    Response_GetUserData responseUserData = client.GetUser(requestUserData);
                    // A failed user lookup keeps the "(unknown)" name and does not affect the
                    // overall result. The note was already added, so statusCode still becomes
                    // success.
                    if (responseUserData.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                        userName = responseUserData.UserObject.FirstName + " " + responseUserData.UserObject.LastName;
                    }
                    
                    // The timestamp comes from the service response and the current time from this
                    // server. The age shown is measured the same way as in GetDashBoardNotes.
                    DateTime nowDate = DateTime.Now;
                    string createdOnFull = Helper.GetDateTimeFormattedFull(response.CreatedOn);
                    string createdOnDiff = Helper.GetDateTimeFormattedDiff(nowDate, response.CreatedOn);

                    StringBuilder createdNote = new StringBuilder();

                    // <tr id="row_dashboard_note_5">
                    createdNote.AppendFormat("<tr id='row_dashboard_note_{0}'>", noteId);

                    createdNote.AppendFormat("<td class='db-note-name'><div>{0}</div><div class='smaller sub-info' title='{1}'>{2}</div></td>", Helper.Encode(userName, Helper.EncodeType.HTMLEncode), createdOnFull, createdOnDiff);

                    // Need to replace line breaks with <br />, now done in ConvertBreaks() method
                    createdNote.AppendFormat("<td class='db-note-note'>{0}</td>", Helper.ConvertBreaks(Helper.Encode(clientDtoRequest.dashBoardNote, Helper.EncodeType.HTMLEncode)));

                    // The author of the new note can delete it
                    createdNote.AppendFormat("<td class='db-note-actions'><a id='link_delete_dashboard_note_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.showDeleteDashBoardNoteDialog({1}); return false;'>Delete</a></td>", noteId, noteId);

                    // </tr>
                    createdNote.Append("</tr>");

                    // Data for $("#thebox").append("yourData");
                    responseData.rowNewDashBoardNote = createdNote.ToString();

                    // statusCode is set only after the HTML row is complete. An exception while
                    // building it leaves the response without a success code, even though the note
                    // may already be stored.
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // On a non-Success status, the service's status object is passed back so the client
                    // can show why the add failed. A thrown exception instead leaves both status
                    // and statusCode at their defaults.
                    responseData.status = response.Status;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Reports success only when the service returns Success. The client must remove the row itself
        /// after a successful response.
        /// </summary>
        [WebMethod]
        public string DeleteDashBoardNote(ClientDtoRequestObject.DeleteDashBoardNote clientDtoRequest)
        {
            // Deletes one note by its id. Whether the signed-in user may delete it is left to the
            // service.
            ClientDtoResponseObject.DeleteDashBoardNote responseData = new ClientDtoResponseObject.DeleteDashBoardNote();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_DeleteDashBoardNote request = new Request_DeleteDashBoardNote();
                // Only the note id is sent, not the dashboard id.
                request.NoteId = clientDtoRequest.noteId;

                Response_DeleteDashBoardNote response = client.DeleteDashBoardNote(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }


        /// <summary>
        /// Lists every visual unit the service returns as brief entries for the client. Each entry
        /// is labelled Summary or Detailed and carries its creator's name and creation date.
        /// </summary>
        [WebMethod]
        public string GetAllVisualUnits(ClientDtoRequestObject.GetAllVisualUnits clientDtoRequest)
        {
            ClientDtoResponseObject.GetAllVisualUnits responseData = new ClientDtoResponseObject.GetAllVisualUnits();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                // The request carries no fields, so the selection of units is entirely up to the
                // service.
                Request_GetAllVisualUnits request = new Request_GetAllVisualUnits();

                Response_GetAllVisualUnits response = client.GetAllVisualUnits(request);

                // user_names dictionary is used for showing created by
                Request_GetAllUsers requestAllUsers = new Request_GetAllUsers();
                // All users are fetched in one call so that each unit's creator can be named from
                // a dictionary, instead of by one service call per unit.
                Response_GetAllUsers responseAllUsers = client.GetAllUsers(requestAllUsers);
                
                // The dictionary is keyed by user id. A duplicate Id among the user rows makes Add
                // throw; the catch then returns the default response with no visual units at all.
                Dictionary<int, string> user_names = new Dictionary<int, string>();
                // UserName is reused later as the out variable of TryGetValue, so its value after
                // the user loop does not matter.
                string UserName = "";
                int UserId = -1;
                // If the user lookup fails, the dictionary stays empty. Every unit then shows "-
                // unknown -" as its creator, but the list itself is still returned.
                if (responseAllUsers.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    foreach (DataRow row in Helper.GetDataSetRows(responseAllUsers.Users))
                    {
                        UserName = string.Format("{0} {1}", Helper.GetDataRowFieldValue(row, "FirstName"), Helper.GetDataRowFieldValue(row, "LastName"));
                        UserId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "Id"));
                        user_names.Add(UserId, UserName);
                    }
                }

                int VisualUnitId;
                ClientDto.BriefVisualUnitInfo VUInfo;

                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    foreach (DataRow row in Helper.GetDataSetRows(response.VisualUnits))
                    {
                        // The row's Id is read into VisualUnitId and copied into the brief entry.
                        // The service's own id is what the client receives.
                        VisualUnitId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "Id"));

                        VUInfo = new ClientDto.BriefVisualUnitInfo();
                        VUInfo.id = VisualUnitId;
                        VUInfo.name = Helper.ConvertToString(Helper.GetDataRowFieldValue(row, "Name"));
                        VUInfo.description = Helper.ConvertToString(Helper.GetDataRowFieldValue(row, "Description"));

                        // Only the HorizontalCardinal viewer type counts as a summary; every other
                        // viewer type, including the chart types, is reported as not summary.
                        if (Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "ViewerType")) == (int)Helper.VisualUnitViewerType.HorizontalCardinal)
                            VUInfo.isSummary = true;
                        else
                            VUInfo.isSummary = false;

                        VUInfo.userId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "UserId"));

                        // A unit whose UserId has no matching user row falls back to the
                        // placeholder text instead of failing the whole list.
                        if (user_names.TryGetValue(VUInfo.userId, out UserName))
                        {
                            VUInfo.createdBy = UserName;
                        }
                        else
                        {
                            VUInfo.createdBy = "- unknown -";
                        }

                        // The date is formatted with an abbreviated month name, an unpadded day
                        // and a four-digit year, using the server thread's current culture for the
                        // month name.
                        VUInfo.createdOn = Helper.ConvertToDateTime(Helper.GetDataRowFieldValue(row, "CreatedOn")).ToString("MMM d, yyyy");

                        // This line is built from fields already set above. For a summary unit
                        // created by "First Last", it reads "Summary report created by First Last
                        // on " followed by the formatted date; for a non-summary unit, "Detailed"
                        // replaces "Summary".
                        VUInfo.lastUpdatedOn = string.Format("{0} report created by {1} on {2}", 
                                                             ((VUInfo.isSummary) ? "Summary" : "Detailed"), VUInfo.createdBy, VUInfo.createdOn);

                        responseData.visualUnitInfo.Add(VUInfo);
                    }

                    // Success depends only on the visual-unit call; the outcome of the user lookup
                    // never blocks it.
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Returns true for exactly four viewer types: Bar, BarTwoAxis, Line and LineTwoAxis. Every
        /// other viewer type, HorizontalCardinal among them, returns false.
        /// </summary>
        protected bool IsViewTypeChart(Helper.VisualUnitViewerType viewerType)
        {
            if ((viewerType == Helper.VisualUnitViewerType.Bar) ||
                (viewerType == Helper.VisualUnitViewerType.BarTwoAxis) ||
                (viewerType == Helper.VisualUnitViewerType.Line) ||
                (viewerType == Helper.VisualUnitViewerType.LineTwoAxis))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the dashboards the signed-in user can open, as a table, together with the id of
        /// the one stored as the user's current dashboard.
        /// </summary>
        [WebMethod]
        public string GetUserDashBoards(ClientDtoRequestObject.GetUserDashBoards clientDtoRequest)
        {
            ClientDtoResponseObject.GetUserDashBoards responseData = new ClientDtoResponseObject.GetUserDashBoards();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                // The current dashboard id is read from the user's stored preference, the same
                // preference ViewDashBoard writes. It is read before the branch, so both paths
                // return the same value.
                int currentDashBoardId = HelperUI.GetUserPreference<int>(typeof(int), Helper.UserPreference.DashBoardId, client);

                Helper.UserType userType = Helper.UserType.Unknown;
                userType = client.SignedInUserContext.SignedInUserType;

                // A Superuser gets every dashboard from GetAllDashBoards. Any other user type,
                // including Unknown, gets only the dashboards GetUserDashBoards returns for that
                // user.
                if (userType == Helper.UserType.Superuser)
                {
                    Request_GetAllDashBoards request = new Request_GetAllDashBoards();
                    Response_GetAllDashBoards response = client.GetAllDashBoards(request);
                    if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                        // The preference id is returned only together with a successful list. If
                        // the list call fails, currentDashBoardId stays at its default as well.
                        responseData.currentDashBoardId = currentDashBoardId;
                        responseData.userDashBoards = response.DashBoards.Tables[0];
                        responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                    }
                }
                else
                {
                    Request_GetUserDashBoards request = new Request_GetUserDashBoards();
                    Response_GetUserDashBoards response = client.GetUserDashBoards(request);
                    if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                        responseData.currentDashBoardId = currentDashBoardId;
                        // As in the superuser branch, only the first table of the DataSet is sent.
                        responseData.userDashBoards = response.DashBoards.Tables[0];
                        responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Builds one list item per user with the controls to share the dashboard with that user or
        /// remove the share. It starts from the user's current ShareType.
        /// </summary>
        [WebMethod]
        public string GetUsers_Share(ClientDtoRequestObject.GetUsers_Share clientDtoRequest)
        {
            ClientDtoResponseObject.GetUsers_Share responseData = new ClientDtoResponseObject.GetUsers_Share();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_GetUsers_Share request = new Request_GetUsers_Share();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetUsers_Share response = client.GetUsers_Share(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // The rows carry each user's Id, FirstName, LastName and ShareType for this
                    // dashboard, as read below.
                    DataSet dataSetUsers = response.Users;

                    StringBuilder sbResult = new StringBuilder();

                    int userId;
                    string shareType;

                    // Styling done in CSS
                    foreach (DataRow dataUser in Helper.GetDataSetRows(dataSetUsers))
                    {
                        // The user id is used in every element id and script argument of this list
                        // item, so it must be numeric for the unquoted onclick arguments to parse.
                        userId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(dataUser, "Id"));

                        // <li id='user_{0}'">
                        sbResult.AppendFormat("<li id='user_{0}'>", userId);

                        // ACTION PART BEGIN / enable-disable (via JS) based on actions performed

                        // <div class="float-right">
                        sbResult.Append("<div class='float-right share-dashboard-list-action app-ui-dialog'>");

                        // Either Shared/Personal/Not Shared/Shared via Role
                        shareType = Helper.GetDataRowFieldValue(dataUser, "ShareType");

                        // A null or empty ShareType means not shared. Both wrappers are written,
                        // and the remove-share wrapper carries the class hide, so the client can
                        // switch between the two states by toggling that class.
                        if (string.IsNullOrEmpty(shareType))
                        {
                            // Div for not-shared condition
                            // <div id="shareuser_wrapper_{0}">...</div>
                            sbResult.AppendFormat("<div id='shareuser_wrapper_{0}'>", userId);

                                // <div class="not-shared">not shared</div>
                                sbResult.Append("<div class='not-shared'>not shared</div>");

                                // <a id='shareuser_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.shareDashBoardUser(this, {1}); return false;'>share</a>
                                sbResult.AppendFormat("<a id='shareuser_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.shareDashBoardUser(this, {1}); return false;'>share</a>", userId, userId);

                            // Close Div for not-shared
                            sbResult.Append("</div>");

                            // Div for remove-share-user-dashboard
                            // <div id="remove_shareuser_wrapper_{0}" class="hide">...</div>
                            sbResult.AppendFormat("<div id='remove_shareuser_wrapper_{0}' class='hide'>", userId);

                                // <div class="shared">shared</div>
                                sbResult.Append("<div class='shared'>shared</div>");

                                // <a id='shareuser_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.removeShareDashBoardUser(this, {1}); return false;'>remove share</a>
                                sbResult.AppendFormat("<a id='shareuser_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.removeShareDashBoardUser(this, {1}); return false;'>remove share</a>", userId, userId);

                            // Close Div for remove-share
                            sbResult.Append("</div>");
                        }
                        else if (shareType == "Shared")
                        {
                            // Div for remove-share-user-dashboard
                            // <div id="remove_shareuser_wrapper_{0}">...</div>
                            sbResult.AppendFormat("<div id='remove_shareuser_wrapper_{0}'>", userId);

                                // <div class="shared">shared</div>
                                sbResult.Append("<div class='shared'>shared</div>");

                                // <a id='shareuser_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.removeShareDashBoardUser(this, {1}); return false;'>remove share</a>
                                sbResult.AppendFormat("<a id='shareuser_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.removeShareDashBoardUser(this, {1}); return false;'>remove share</a>", userId, userId);

                            // Close Div for remove-share
                            sbResult.Append("</div>");

                            // Div for not-shared condition
                            // <div id="shareuser_wrapper_{0}" class="hide">...</div>
                            sbResult.AppendFormat("<div id='shareuser_wrapper_{0}' class='hide'>", userId);

                                // <div class="not-shared">not shared</div>
                                sbResult.Append("<div class='not-shared'>not shared</div>");

                                // <a id='shareuser_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.shareDashBoardUser(this, {1}); return false;'>share</a>
                                sbResult.AppendFormat("<a id='shareuser_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.shareDashBoardUser(this, {1}); return false;'>share</a>", userId, userId);

                            // Close Div for not-shared
                            sbResult.Append("</div>");
                        }
                        else if (shareType == "ByRole")
                        {
                            // User/Users with these roles should not be concerned with shared status, hence no case for:
                            // <div id="shareuser_wrapper_{0}">...</div>
                            // <div id="remove_shareuser_wrapper_{0}" class="hide">...</div>
                            //   *** Share type below here, no hiding of actions -->
                            // <span class="via-role">already shared via role</span>
                            sbResult.Append("<span class='via-role'>already shared via role</span>");
                        }
                        else if (shareType == "Personal")
                        {
                            // User/Users with these roles should not be concerned with shared status, hence no case for:
                            // <div id="shareuser_wrapper_{0}">...</div>
                            // <div id="remove_shareuser_wrapper_{0}" class="hide">...</div>
                            //   *** Share type below here, no hiding of actions -->
                            // <span class="creator">creator</span>
                            sbResult.Append("<span class='creator'>creator</span>");
                        }

                        // Close Div for float-right
                        sbResult.Append("</div>");

                        // ACTION PART END / enable-disable (via JS) based on actions performed

                        // <div class="share-dashboard-list-header">FirstName LastName</div>
                        sbResult.AppendFormat("<div class='share-dashboard-list-header'>{0} {1}</div>", 
                                              Helper.Encode(Helper.GetDataRowFieldValue(dataUser, "FirstName"), Helper.EncodeType.HTMLEncode), 
                                              Helper.Encode(Helper.GetDataRowFieldValue(dataUser, "LastName"), Helper.EncodeType.HTMLEncode));

                        // </li>
                        sbResult.Append("</li>");
                    }

                    // With no user rows the result is an empty string, still marked as success.
                    responseData.userDataAsHtml = sbResult.ToString();
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // On a non-Success status, the service status is passed through and userDataAsHtml
                    // stays unset.
                    responseData.status = response.Status;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Shares the dashboard with one user. On a non-Success status, the service's status object
        /// comes back so the client can show the reason.
        /// </summary>
        [WebMethod]
        public string ShareDashBoardUser(ClientDtoRequestObject.ShareDashBoardUser clientDtoRequest)
        {
            ClientDtoResponseObject.ShareDashBoardUser responseData = new ClientDtoResponseObject.ShareDashBoardUser();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_ShareDashBoardUser request = new Request_ShareDashBoardUser();
                // The client's userId becomes UserToShareWith, the user who gains access to the
                // dashboard.
                request.UserToShareWith = clientDtoRequest.userId;
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_ShareDashBoardUser response = client.ShareDashBoardUser(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    responseData.status = response.Status;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Removes a user's share of the dashboard. It uses the same request and response DTO types
        /// as ShareDashBoardUser.
        /// </summary>
        [WebMethod]
        public string RemoveShareDashBoardUser(ClientDtoRequestObject.ShareDashBoardUser clientDtoRequest)
        {
            ClientDtoResponseObject.ShareDashBoardUser responseData = new ClientDtoResponseObject.ShareDashBoardUser();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_RemoveShareDashBoardUser request = new Request_RemoveShareDashBoardUser();
                // The client's userId becomes UserSharedWith, the user whose share is removed.
                request.UserSharedWith = clientDtoRequest.userId;
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_RemoveShareDashBoardUser response = client.RemoveShareDashBoardUser(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    responseData.status = response.Status;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Stores a new order of the user's dashboards.
        /// </summary>
        [WebMethod]
        public string ReorderUserDashBoards(ClientDtoRequestObject.ReorderUserDashBoards clientDtoRequest)
        {
            ClientDtoResponseObject.ReorderUserDashBoards responseData = new ClientDtoResponseObject.ReorderUserDashBoards();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_ReorderUserDashBoards request = new Request_ReorderUserDashBoards();
                // The id list is passed through unchanged, so the service receives it in exactly
                // the order the client sent.
                request.DashBoardIds = clientDtoRequest.dashBoardIds;

                Response_ReorderUserDashBoards response = client.ReorderUserDashBoards(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Creates a dashboard from a name and description and returns its guid.
        /// </summary>
        [WebMethod]
        public string AddNewDashBoard(ClientDtoRequestObject.AddNewDashBoard clientDtoRequest)
        {
            ClientDtoResponseObject.AddNewDashBoard responseData = new ClientDtoResponseObject.AddNewDashBoard();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_AddNewDashBoard request = new Request_AddNewDashBoard();
                request.DashBoardName = clientDtoRequest.dashBoardName;
                request.DashBoardDescription = clientDtoRequest.dashBoardDescription;

                Response_AddNewDashBoard response = client.AddNewDashBoard(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // A guid, not a numeric id, is returned to the client on success.
                    responseData.dashBoardGuid = response.DashBoardGuid;
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // A taken name comes back with its field and message.
                    responseData.status = response.Status;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Renames a dashboard or changes its description. On a non-Success status, the service
        /// status is passed back.
        /// </summary>
        [WebMethod]
        public string EditDashBoard(ClientDtoRequestObject.EditDashBoard clientDtoRequest)
        {
            ClientDtoResponseObject.EditDashBoard responseData = new ClientDtoResponseObject.EditDashBoard();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_EditDashBoard request = new Request_EditDashBoard();
                // The dashboard id selects what to edit; name and description are sent as
                // received, and the service applies whatever checks it makes.
                request.DashBoardId = clientDtoRequest.dashBoardId;
                request.DashBoardName = clientDtoRequest.dashBoardName;
                request.DashBoardDescription = clientDtoRequest.dashBoardDescription;

                Response_EditDashBoard response = client.EditDashBoard(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    responseData.status = response.Status;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Returns the name and description of one dashboard.
        /// </summary>
        [WebMethod]
        public string GetDashBoard(ClientDtoRequestObject.GetDashBoard clientDtoRequest)
        {
            ClientDtoResponseObject.GetDashBoard responseData = new ClientDtoResponseObject.GetDashBoard();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_GetDashBoard request = new Request_GetDashBoard();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetDashBoard response = client.GetDashBoard(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // Both values are read from the returned DataSet by column name, through
                    // Helper.
                    responseData.dashBoardName = Helper.GetDataSetFieldValue(response.DashBoard, "Name");
                    responseData.dashBoardDescription = Helper.GetDataSetFieldValue(response.DashBoard, "Description");
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Makes the dashboard the user's current one (the preference that GetUserDashBoards
        /// reads) and returns its guid.
        /// </summary>
        [WebMethod]
        public string ViewDashBoard(ClientDtoRequestObject.ViewDashBoard clientDtoRequest)
        {
            ClientDtoResponseObject.ViewDashBoard responseData = new ClientDtoResponseObject.ViewDashBoard();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                // The same service call as GetDashBoard serves as the existence check before the
                // preference is stored.
                Request_GetDashBoard request = new Request_GetDashBoard();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetDashBoard response = client.GetDashBoard(request);
                // The conditions short-circuit from left to right. The preference is written only
                // when the call succeeded and returned at least one row, so a dashboard id that
                // finds no row is never saved as current. If the preference write returns false,
                // the response has no success code.
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success && Helper.GetDataSetRowCount(response.DashBoard) > 0
                    && HelperUI.SetUserPreference(typeof(int), Helper.UserPreference.DashBoardId, clientDtoRequest.dashBoardId, client))
                {
                    // The guid comes from the dashboard row just read, not from the client's
                    // request.
                    responseData.dashBoardGuid = Helper.GetDataSetFieldValue(response.DashBoard, "DashBoardGuid");
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Counts the other users who hold the dashboard, so the client can warn before deleting.
        /// </summary>
        [WebMethod]
        public string CheckDeleteDashBoard(ClientDtoRequestObject.CheckDeleteDashBoard clientDtoRequest)
        {
            ClientDtoResponseObject.CheckDeleteDashBoard responseData = new ClientDtoResponseObject.CheckDeleteDashBoard();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_GetUsers_Share request = new Request_GetUsers_Share();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetUsers_Share response = client.GetUsers_Share(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // Users who do not hold the dashboard have no ShareType.
                    responseData.deleteUserDashBoardsCount = Helper.GetDataSetRows(response.Users).Cast<DataRow>().Count(row => !string.IsNullOrEmpty(Helper.GetDataRowFieldValue(row, "ShareType")));
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Deletes a dashboard. Only the status is returned, with no count or message.
        /// </summary>
        [WebMethod]
        public string DeleteDashBoard(ClientDtoRequestObject.DeleteDashBoard clientDtoRequest)
        {
            ClientDtoResponseObject.DeleteDashBoard responseData = new ClientDtoResponseObject.DeleteDashBoard();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_DeleteDashBoard request = new Request_DeleteDashBoard();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_DeleteDashBoard response = client.DeleteDashBoard(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Places an existing visual unit on a dashboard and returns the unit's workspace HTML. The
        /// client can insert that HTML at once.
        /// </summary>
        [WebMethod]
        public string AddExistingVisualUnit(ClientDtoRequestObject.AddExistingVisualUnit clientDtoRequest)
        {
            ClientDtoResponseObject.AddExistingVisualUnit responseData = new ClientDtoResponseObject.AddExistingVisualUnit();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_AddVisualUnitToDashBoard request = new Request_AddVisualUnitToDashBoard();
                request.DashBoardId = clientDtoRequest.dashBoardId;
                request.VisualUnitId = clientDtoRequest.visualUnitId;

                Response_AddVisualUnitToDashBoard response = client.AddVisualUnitToDashBoard(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    string visualUnitInfoAsHtml;
                    // The helper's return value decides isSingleVU, and it fills the HTML through
                    // the out parameter. The two fields therefore always describe the same kind of
                    // container.
                    responseData.isSingleVU = GetVisualUnitInfoAsHtml(clientDtoRequest.visualUnitId, client, out visualUnitInfoAsHtml);
                    responseData.visualUnitInfoAsHtml = visualUnitInfoAsHtml;
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // e.g. the visual unit is already on the dashboard
                    responseData.addVisualUnit_Message = response.Status.OperationResult.Message;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// The workspace HTML of a visual unit: the single-value container when it has no
        /// dimensions (returns true), else the report container.
        /// </summary>
        protected bool GetVisualUnitInfoAsHtml(int visualUnitId, ServiceClient client, out string visualUnitInfoAsHtml)
        {
            // The single-value form is tried first. Any non-empty result is taken as the answer,
            // with true, and the report form is then not built.
            visualUnitInfoAsHtml = homeFunctions.BuildSingleVisualUnitInfo(visualUnitId, client);
            if (!string.IsNullOrEmpty(visualUnitInfoAsHtml))
            {
                return true;
            }
            // A null or empty single-value result leads to a second build of the report form. One
            // visual unit can therefore cost two builder calls.
            visualUnitInfoAsHtml = homeFunctions.BuildVisualUnitInfo(visualUnitId, client);
            return false;
        }

        /// <summary>
        /// Takes a visual unit off a dashboard.
        /// </summary>
        [WebMethod]
        public string RemoveVisualUnitFromDashBoard(ClientDtoRequestObject.RemoveVisualUnitFromDashBoard clientDtoRequest)
        {
            ClientDtoResponseObject.RemoveVisualUnitFromDashBoard responseData = new ClientDtoResponseObject.RemoveVisualUnitFromDashBoard();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_RemoveVisualUnitFromDashBoard request = new Request_RemoveVisualUnitFromDashBoard();
                request.DashBoardId = clientDtoRequest.dashBoardId;
                // Both ids are needed, because the same unit can sit on more than one dashboard.
                request.VisualUnitId = clientDtoRequest.visualUnitId;

                Response_RemoveVisualUnitFromDashBoard response = client.RemoveVisualUnitFromDashBoard(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// The dashboard's visual units as items of the reorder list, in their display order.
        /// </summary>
        [WebMethod]
        public string GetReorderDashBoardVUs(ClientDtoRequestObject.GetReorderDashBoardVUs clientDtoRequest)
        {
            ClientDtoResponseObject.GetReorderDashBoardVUs responseData = new ClientDtoResponseObject.GetReorderDashBoardVUs();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_GetDashBoardVisualUnits request = new Request_GetDashBoardVisualUnits();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetDashBoardVisualUnits response = client.GetDashBoardVisualUnits(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    StringBuilder sbResult = new StringBuilder();
                    // The reorder HTML is built by one builder call per visual-unit row. A
                    // dashboard with N units makes N calls, in the row order the service returned.
                    foreach (DataRow row in Helper.GetDataSetRows(response.DashBoardVUs))
                    {
                        // Each row's VisualUnitId column selects the unit, and the resulting
                        // fragments are concatenated in that order.
                        sbResult.Append(homeFunctions.BuildVisualUnitReorderInfo(Helper.ConvertToInt32(row["VisualUnitId"]), client));
                    }

                    responseData.vuDataAsHtml = sbResult.ToString();
                    // vuCount is the row count of the same DataSet, so it equals the number of
                    // fragments appended above.
                    responseData.vuCount = Helper.GetDataSetRowCount(response.DashBoardVUs);
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Stores the new display order of the visual units on one dashboard.
        /// </summary>
        [WebMethod]
        public string ReorderDashBoardVUs(ClientDtoRequestObject.ReorderDashBoardVUs clientDtoRequest)
        {
            ClientDtoResponseObject.ReorderDashBoardVUs responseData = new ClientDtoResponseObject.ReorderDashBoardVUs();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_ReorderDashBoardVUs request = new Request_ReorderDashBoardVUs();
                request.DashBoardId = clientDtoRequest.dashBoardId;
                // The visual-unit ids are passed in the order the client sent them.
                request.VisualUnitIds = clientDtoRequest.visualUnitIds;

                Response_ReorderDashBoardVUs response = client.ReorderDashBoardVUs(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Makes the user's new preview visual unit (the default measure by the default
        /// dimension) and returns its id and workspace HTML.
        /// </summary>
        [WebMethod]
        public string CreateVisualUnit(ClientDtoRequestObject.CreateVisualUnit clientDtoRequest)
        {
            ClientDtoResponseObject.CreatVisualUnit responseData = new ClientDtoResponseObject.CreatVisualUnit();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                // The request carries no fields; the service alone decides the new unit's content.
                Request_CreateVisualUnit request = new Request_CreateVisualUnit();

                Response_CreateVisualUnit response = client.CreateVisualUnit(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    string visualUnitInfoAsHtml;
                    // The new unit's id is the service's TempVisualUnitId; the HTML below is built
                    // for that same id.
                    responseData.newVisualUnitId = response.TempVisualUnitId;
                    responseData.isSingleVU = GetVisualUnitInfoAsHtml(response.TempVisualUnitId, client, out visualUnitInfoAsHtml);
                    responseData.visualUnitInfoAsHtml = visualUnitInfoAsHtml;
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Runs a stored visual unit (the temporary one when tempVisualUnitId is given) and
        /// returns it as a table with its paging, and its viewer-type actions.
        /// </summary>
        [WebMethod]
        public string RunVisualUnitWithId(ClientDtoRequestObject.RunVisualUnitWithId clientDtoRequest)
        {
            ClientDtoResponseObject.RunVisualUnitWithId responseData = new ClientDtoResponseObject.RunVisualUnitWithId();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_RunVisualUnitWithId request = new Request_RunVisualUnitWithId();
                // A tempVisualUnitId of -1 means that no temporary unit exists, so the stored unit
                // runs. Any other value runs the temporary unit instead. For example, visualUnitId
                // 12 with tempVisualUnitId -1 runs 12, and the same request with tempVisualUnitId
                // 40 runs 40.
                request.VisualUnitId = clientDtoRequest.tempVisualUnitId == -1 ? clientDtoRequest.visualUnitId : clientDtoRequest.tempVisualUnitId;
                // The client's numeric viewer type is converted to the enum with Helper.EnumParse
                // before it is sent.
                request.ViewerType = Helper.EnumParse<Helper.VisualUnitViewerType>(clientDtoRequest.viewerType);

                Response_RunVisualUnitWithId response = client.RunVisualUnitWithId(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // The variation starts at 0, and GetAvailableChartTypes sets it through the
                    // ref argument from the unit that ran. It is returned to the client as text.
                    Helper.ChartVariationType chartVariationType = 0;
                    List<Helper.VisualUnitViewerType> availableChartTypeList = GetAvailableChartTypes(response.VisualUnit, ref chartVariationType);

                    // The signed-in user's own rubrics label the cells, the unit's where the user has none.
                    responseData.userSpecific = true;
                    // The response object itself is passed in, and BuildVisualUnitData can write
                    // to it. RunVisualUnitWithParams reads sortColumnList, sortColumn and
                    // sortOrder back from its own response after this call.
                    DTO_BuildVisualUnitDataOutput output = BuildVisualUnitData(GetBuildVisualUnitDataInput(clientDtoRequest, response.VisualUnit, response.VisualUnitData, response.ViewerType), clientDtoRequest, responseData);

                    responseData.vuDetails = response.VisualUnit;
                    responseData.dataDisplayAsHtml = output.DataDisplayAsHtml;
                    responseData.totalRows = output.TotalRows;
                    responseData.totalPages = output.TotalPages;
                    responseData.isSingleVU = output.IsSingleVU;
                    responseData.viewerType = response.ViewerType;
                    // Page number and size are echoed from the request as sent, not taken from the
                    // build output, which provides only the totals.
                    responseData.pageNumber = clientDtoRequest.pageNumber;
                    responseData.pageSize = clientDtoRequest.pageSize;
                    responseData.chartVariationType = chartVariationType.ToString();
                    responseData.availableChartTypes = availableChartTypeList;
                    // The actions section is built with the stored unit's id, even when a
                    // temporary unit ran. It uses a fresh DTO_ChartSwitch and the literal "N".
                    responseData.actionsDisplayAsHtml = GetActionsDisplaySection(response.VisualUnit, clientDtoRequest.visualUnitId, client.SignedInUserContext, response.ViewerType,
                                                                                 availableChartTypeList, output.TotalRows, new DTO_ChartSwitch(), "N").ToString();
                    // Unlike the actions section, the params section receives both the stored and
                    // the temporary id.
                    responseData.paramsActionsDisplayAsHtml = GetParamsActionsDisplaySection(response.VisualUnit, clientDtoRequest.visualUnitId, clientDtoRequest.tempVisualUnitId, client.SignedInUserContext,
                                                                                             response.ViewerType, availableChartTypeList, output.TotalRows, new DTO_ChartSwitch()).ToString();
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// The input of BuildVisualUnitData for one run: the displayed unit's id and the paging
        /// and totals the client asked for.
        /// </summary>
        protected DTO_BuildVisualUnitDataInput GetBuildVisualUnitDataInput(ClientDtoRequestObject.RunVisualUnitWithId clientDtoRequest, DTO_VisualUnit visualUnit, DataSet visualUnitData, Helper.VisualUnitViewerType viewerType)
        {
            DTO_BuildVisualUnitDataInput vuDataInput = new DTO_BuildVisualUnitDataInput();
            // The stored unit's id is used even when a temporary unit was run. Request
            // visualUnitId 12 with tempVisualUnitId 40 still gives VisualUnitId 12 here.
            vuDataInput.VisualUnitId = clientDtoRequest.visualUnitId;
            vuDataInput.ViewerType = viewerType;
            vuDataInput.VisualUnit = visualUnit;
            vuDataInput.VisualUnitData = visualUnitData;
            vuDataInput.PageSize = clientDtoRequest.pageSize;
            vuDataInput.PageNumber = clientDtoRequest.pageNumber;
            vuDataInput.GrandTotal = clientDtoRequest.grandTotal;
            return vuDataInput;
        }

        /// <summary>
        /// Runs the visual unit definition the client sends (not stored) and returns it as a
        /// table, as RunVisualUnitWithId does.
        /// </summary>
        [WebMethod]
        public string RunVisualUnitWithParams(ClientDtoRequestObject.RunVisualUnitWithParams clientDtoRequest)
        {
            ClientDtoResponseObject.RunVisualUnitWithParams responseData = new ClientDtoResponseObject.RunVisualUnitWithParams();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_RunVisualUnitWithParams request = new Request_RunVisualUnitWithParams();
                // The definition is taken from the client request and is not read from storage.
                // Nothing is saved by this call.
                request.VisualUnit = clientDtoRequest.visualUnitDef;
                request.ViewerType = Helper.EnumParse<Helper.VisualUnitViewerType>(clientDtoRequest.viewerType);

                Response_RunVisualUnitWithParams response = client.RunVisualUnitWithParams(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    Helper.ChartVariationType chartVariationType = 0;
                    // Chart types are derived from the client's own definition, since this path
                    // has no stored unit to read.
                    List<Helper.VisualUnitViewerType> availableChartTypeList = GetAvailableChartTypes(request.VisualUnit, ref chartVariationType);

                    // BuildVisualUnitData reads the ids, sort and paging of a run by id.
                    ClientDtoRequestObject.RunVisualUnitWithId runRequest = new ClientDtoRequestObject.RunVisualUnitWithId();
                    runRequest.visualUnitId = clientDtoRequest.visualUnitId;
                    runRequest.tempVisualUnitId = clientDtoRequest.tempVisualUnitId;
                    runRequest.pageSize = clientDtoRequest.pageSize;
                    runRequest.pageNumber = clientDtoRequest.pageNumber;
                    runRequest.grandTotal = clientDtoRequest.grandTotal;
                    runRequest.sortColumn = clientDtoRequest.sortColumn;
                    runRequest.sortOrder = clientDtoRequest.sortOrder;
                    // This response object exists only to receive the sort results
                    // BuildVisualUnitData writes. It is read back below and never serialized.
                    ClientDtoResponseObject.RunVisualUnitWithId runResponse = new ClientDtoResponseObject.RunVisualUnitWithId();

                    DTO_BuildVisualUnitDataOutput output = BuildVisualUnitData(GetBuildVisualUnitDataInput(runRequest, request.VisualUnit, response.VisualUnitData, response.ViewerType), runRequest, runResponse);

                    // The details sent back are the client's definition as received, not a copy
                    // returned by the service.
                    responseData.vuDetails = request.VisualUnit;
                    responseData.dataDisplayAsHtml = output.DataDisplayAsHtml;
                    responseData.totalRows = output.TotalRows;
                    responseData.totalPages = output.TotalPages;
                    responseData.isSingleVU = output.IsSingleVU;
                    responseData.viewerType = response.ViewerType;
                    responseData.pageNumber = clientDtoRequest.pageNumber;
                    responseData.pageSize = clientDtoRequest.pageSize;
                    responseData.chartVariationType = chartVariationType.ToString();
                    responseData.availableChartTypes = availableChartTypeList;
                    // These three fields are available only because runResponse was passed into
                    // BuildVisualUnitData above.
                    responseData.sortColumnList = runResponse.sortColumnList;
                    responseData.sortColumn = runResponse.sortColumn;
                    responseData.sortOrder = runResponse.sortOrder;
                    // Only the params section is returned here; this method builds no actions
                    // section.
                    responseData.paramsActionsDisplayAsHtml = GetParamsActionsDisplaySection(request.VisualUnit, clientDtoRequest.visualUnitId, clientDtoRequest.tempVisualUnitId, client.SignedInUserContext,
                                                                                             response.ViewerType, availableChartTypeList, output.TotalRows, new DTO_ChartSwitch()).ToString();
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Returns the stored definition of one visual unit so that the client can fill its
        /// parameter editor.
        /// </summary>
        [WebMethod]
        public string GetVisualUnitParameters(ClientDtoRequestObject.GetVisualUnitParameters clientDtoRequest)
        {
            ClientDtoResponseObject.GetVisualUnitParameters responseData = new ClientDtoResponseObject.GetVisualUnitParameters();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_GetVisualUnit request = new Request_GetVisualUnit();
                // Only the id is sent, so the service returns the unit as stored.
                request.VisualUnitId = clientDtoRequest.visualUnitId;

                Response_GetVisualUnit response = client.GetVisualUnit(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.vuParams = response.VisualUnit;
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Counts the other users and the dashboards that use the visual unit, before it is
        /// saved over.
        /// </summary>
        [WebMethod]
        public string CheckEditSaveVisualUnit(ClientDtoRequestObject.CheckEditSaveVisualUnit clientDtoRequest)
        {
            ClientDtoResponseObject.CheckEditSaveVisualUnit responseData = new ClientDtoResponseObject.CheckEditSaveVisualUnit();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_CheckEditVisualUnit request = new Request_CheckEditVisualUnit();
                request.VisualUnitId = clientDtoRequest.visualUnitId;

                Response_CheckEditVisualUnit response = client.CheckEditVisualUnit(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // Both counts come straight from the service; the client uses them before the
                    // save is made.
                    responseData.usersUsingVUs = response.UsersUsingVUs;
                    responseData.dashBoardsUsingVUs = response.DashBoardsUsingVUs;
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// The visual unit definition that the explore and save requests carry, each list in its
        /// display order.
        /// </summary>
        protected DTO_VisualUnit GetVisualUnitDef(int id, string name, string description, int viewerType, int refreshInterval,
                                                  List<ClientDtoRequestObject.ExploreMeasure> measures, List<ClientDtoRequestObject.ExploreFilterable> filterable,
                                                  List<ClientDtoRequestObject.ExploreDimensionRow> dimensionRow, List<ClientDtoRequestObject.ExploreDimensionCol> dimensionCol)
        {
            DTO_VisualUnit visualUnit = new DTO_VisualUnit();
            visualUnit.Id = id;
            visualUnit.Name = name;
            visualUnit.Description = description;
            // The viewer type arrives as an integer and is converted with Helper.EnumParse.
            visualUnit.ViewerType = Helper.EnumParse<Helper.VisualUnitViewerType>(viewerType);
            visualUnit.RefreshInterval = refreshInterval;
            // Each list is sorted by displayOrder before mapping. OrderBy is stable, so entries
            // with equal displayOrder keep the client's order. For example, measures sent with
            // displayOrder 2 then 1 end up with the second one first. A null list makes OrderBy
            // throw, which the calling web method catches.
            visualUnit.MeasureList = measures.OrderBy(m => m.displayOrder).Select(m => new DTO_VisualUnitDetail() { MetaDataId = m.id, AggregateFunction = Helper.EnumParse<Helper.HLAggregateFunction>(m.aggregateFunction) }).ToList();
            // Filterables keep their value, display text and value-list id. Their MetaDataId comes
            // from the client field id.
            visualUnit.FilterableList = filterable.OrderBy(f => f.displayOrder).Select(f => new DTO_VisualUnitDetail() { MetaDataId = f.id, FilterValue = f.filterValue, FilterDisplayText = f.filterDisplayText, FilterValueListId = f.filterValueListId }).ToList();
            // Rows are the X axis, columns the Y axis.
            visualUnit.XAxisList = dimensionRow.OrderBy(d => d.displayOrder).Select(d => new DTO_VisualUnitDetail() { MetaDataId = d.id, MetaDataBin = new DTO_MetaDataBin() { Id = d.metaDataBinId } }).ToList();
            // Each axis entry carries only the bin's id. The rest of the DTO_MetaDataBin is left
            // at its defaults.
            visualUnit.YAxisList = dimensionCol.OrderBy(d => d.displayOrder).Select(d => new DTO_VisualUnitDetail() { MetaDataId = d.id, MetaDataBin = new DTO_MetaDataBin() { Id = d.metaDataBinId } }).ToList();
            return visualUnit;
        }

        /// <summary>
        /// Saves the definition over the visual unit and returns the unit as stored, with its
        /// tooltip.
        /// </summary>
        [WebMethod]
        public string EditSaveVisualUnit(ClientDtoRequestObject.EditSaveVisualUnit clientDtoRequest)
        {
            ClientDtoResponseObject.EditSaveVisualUnit responseData = new ClientDtoResponseObject.EditSaveVisualUnit();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_EditSaveVisualUnit request = new Request_EditSaveVisualUnit();
                // The id is set both on the request and inside the definition built below.
                request.VisualUnitId = clientDtoRequest.id;
                request.VisualUnit = GetVisualUnitDef(clientDtoRequest.id, clientDtoRequest.name, clientDtoRequest.description, clientDtoRequest.viewerType, clientDtoRequest.refreshInterval,
                                                      clientDtoRequest.measures, clientDtoRequest.filterable, clientDtoRequest.dimensionRow, clientDtoRequest.dimensionCol);

                Response_EditSaveVisualUnit response = client.EditSaveVisualUnit(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // After a successful save, the unit is read back by id, so the details and
                    // tooltip reflect what is stored rather than what was sent.
                    Request_GetVisualUnit requestGetVisualUnit = new Request_GetVisualUnit();
                    requestGetVisualUnit.VisualUnitId = clientDtoRequest.id;
                    Response_GetVisualUnit responseGetVisualUnit = client.GetVisualUnit(requestGetVisualUnit);
                    // If the save succeeds but this re-read fails, statusCode stays at its default
                    // even though the unit was already saved.
                    if (responseGetVisualUnit.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                        responseData.vuDetails = responseGetVisualUnit.VisualUnit;
                        // The tooltip HTML is built from the unit as stored.
                        responseData.tooltipContent = homeFunctions.BuildVisualUnitTooltipHelp(clientDtoRequest.id, responseGetVisualUnit.VisualUnit, client);
                        responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Saves the definition as a new visual unit of the user, on the dashboard when one is
        /// given, and returns its id and workspace HTML.
        /// </summary>
        [WebMethod]
        public string SaveAsNewVisualUnit(ClientDtoRequestObject.SaveAsNewVisualUnit clientDtoRequest)
        {
            ClientDtoResponseObject.SaveAsNewVisualUnit responseData = new ClientDtoResponseObject.SaveAsNewVisualUnit();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_SaveAsNewVisualUnit request = new Request_SaveAsNewVisualUnit();
                // The dashboard id decides where the new unit is placed.
                request.DashBoardId = clientDtoRequest.dashBoardId;
                request.VisualUnit = GetVisualUnitDef(clientDtoRequest.id, clientDtoRequest.name, clientDtoRequest.description, clientDtoRequest.viewerType, clientDtoRequest.refreshInterval,
                                                      clientDtoRequest.measures, clientDtoRequest.filterable, clientDtoRequest.dimensionRow, clientDtoRequest.dimensionCol);

                Response_SaveAsNewVisualUnit response = client.SaveAsNewVisualUnit(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    string visualUnitInfoAsHtml;
                    // The HTML below is built for the id the service assigns, not for the id in
                    // the request's definition.
                    responseData.newVisualUnitId = response.NewVisualUnitId;
                    responseData.isSingleVU = GetVisualUnitInfoAsHtml(response.NewVisualUnitId, client, out visualUnitInfoAsHtml);
                    responseData.visualUnitInfoAsHtml = visualUnitInfoAsHtml;
                    // The viewer type returned is the service's, which the client should treat as
                    // current.
                    responseData.viewerType = response.ViewerType;
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Stores the definition being explored as the user's preview visual unit, to be run by
        /// its temporary id.
        /// </summary>
        [WebMethod]
        public string ExploreVisualUnit(ClientDtoRequestObject.ExploreVisualUnit clientDtoRequest)
        {
            ClientDtoResponseObject.ExploreVisualUnit responseData = new ClientDtoResponseObject.ExploreVisualUnit();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_ExploreVisualUnit request = new Request_ExploreVisualUnit();
                // The definition is stored under a temporary id rather than saved over this id.
                request.VisualUnitId = clientDtoRequest.id;
                request.VisualUnit = GetVisualUnitDef(clientDtoRequest.id, clientDtoRequest.name, clientDtoRequest.description, clientDtoRequest.viewerType, clientDtoRequest.refreshInterval,
                                                      clientDtoRequest.measures, clientDtoRequest.filterable, clientDtoRequest.dimensionRow, clientDtoRequest.dimensionCol);

                Response_ExploreVisualUnit response = client.ExploreVisualUnit(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // The returned id is what the client then passes as tempVisualUnitId to
                    // RunVisualUnitWithId, which runs it in place of the stored unit.
                    responseData.tempVisualUnitId = response.TempVisualUnitId;
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Deletes the visual unit once the check finds it on no other dashboard; otherwise the
        /// check's status comes back.
        /// </summary>
        [WebMethod]
        public string DeleteVisualUnit(ClientDtoRequestObject.DeleteVisualUnit clientDtoRequest)
        {
            ClientDtoResponseObject.DeleteVisualUnit responseData = new ClientDtoResponseObject.DeleteVisualUnit();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_DeleteVisualUnit request = new Request_DeleteVisualUnit();
                request.DashBoardId = clientDtoRequest.dashBoardId;
                request.VisualUnitId = clientDtoRequest.visualUnitId;
                // The first call only checks, using the same request object. Mode is then switched
                // so that the second call deletes.
                request.Mode = Helper.DeleteMode.Check;

                Response_DeleteVisualUnit response = client.DeleteVisualUnit(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // The delete runs only after a successful check, and its response replaces the
                    // check's.
                    request.Mode = Helper.DeleteMode.Delete;
                    response = client.DeleteVisualUnit(request);
                }

                // This test reads whichever response came last. A failed check returns the check's
                // status, and a failed delete returns the delete's status.
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    responseData.status = response.Status;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Stores the unit's default viewer type, converted from the client's integer with
        /// Helper.EnumParse.
        /// </summary>
        [WebMethod]
        public string ChangeVUDefaults(ClientDtoRequestObject.ChangeVUDefaults clientDtoRequest)
        {
            ClientDtoResponseObject.ChangeVUDefaults responseData = new ClientDtoResponseObject.ChangeVUDefaults();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_ChangeVUDefaults request = new Request_ChangeVUDefaults();
                request.VisualUnitId = clientDtoRequest.visualUnitId;
                request.ViewerType = Helper.EnumParse<Helper.VisualUnitViewerType>(clientDtoRequest.viewerType);

                Response_ChangeVUDefaults response = client.ChangeVUDefaults(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Saves the user's rubric ranges for one measure of the visual unit.
        /// </summary>
        [WebMethod]
        public string SaveVURubric(ClientDtoRequestObject.SaveVURubric clientDtoRequest)
        {
            ClientDtoResponseObject.SaveVURubric responseData = new ClientDtoResponseObject.SaveVURubric();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_SaveVURubric request = new Request_SaveVURubric();
                request.VisualUnitId = clientDtoRequest.visualUnitId;
                request.MetaDataId = clientDtoRequest.metaDataId;
                request.UserRubricId = clientDtoRequest.userRubricId;
                request.DataType = Helper.EnumParse<Helper.HLDataType>(clientDtoRequest.dataType);
                request.AggregateFunction = Helper.EnumParse<Helper.HLAggregateFunction>(clientDtoRequest.aggregateFunction);
                // Each client range is mapped in the order sent, with its range type converted by
                // Helper.EnumParse. A null range list makes Select throw, which the catch below
                // handles.
                request.UserRubricRanges = clientDtoRequest.userRubricRanges.Select(r => new DTO_RubricDetail() { RangeName = r.rangeName, RangeType = Helper.EnumParse<Helper.RubricRangeType>(r.rangeType), LowValue = r.lowValue, HighValue = r.highValue }).ToList();

                Response_SaveVURubric response = client.SaveVURubric(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Saves the user's target for one measure of the visual unit.
        /// </summary>
        [WebMethod]
        public string SaveVUTarget(ClientDtoRequestObject.SaveVUTarget clientDtoRequest)
        {
            ClientDtoResponseObject.SaveVUTarget responseData = new ClientDtoResponseObject.SaveVUTarget();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_SaveVUTarget request = new Request_SaveVUTarget();
                request.VisualUnitId = clientDtoRequest.visualUnitId;
                request.MetaDataId = clientDtoRequest.metaDataId;
                // The aggregate function is passed as received; the target type is converted with
                // Helper.EnumParse.
                request.AggregateFunction = clientDtoRequest.aggregateFunction;
                request.UserTargetId = clientDtoRequest.userTargetId;
                request.TargetType = Helper.EnumParse<Helper.TargetType>(clientDtoRequest.targetType);
                // A null target value becomes the default value of its type, so an empty target is
                // saved as that default rather than rejected.
                request.TargetValue = clientDtoRequest.targetValue.GetValueOrDefault();

                Response_SaveVUTarget response = client.SaveVUTarget(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Sets the default drill-through set for one measure of a visual unit.
        /// </summary>
        [WebMethod]
        public string SetDrillThruSetDefaultForMeasure(ClientDtoRequestObject.SetDrillThruSetDefaultForMeasure clientDtoRequest)
        {
            ClientDtoResponseObject.SetDrillThruSetDefaultForMeasure responseData = new ClientDtoResponseObject.SetDrillThruSetDefaultForMeasure();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_SetDrillThruSetDefaultForMeasure request = new Request_SetDrillThruSetDefaultForMeasure();
                request.VisualUnitId = clientDtoRequest.visualUnitId;
                // The measure id is read from the client's drillThruDP object; a null drillThruDP
                // throws here and is handled by the catch.
                request.MeasureId = clientDtoRequest.drillThruDP.meId;
                request.DrillThruSetId = clientDtoRequest.drillThruSetId;

                Response_SetDrillThruSetDefaultForMeasure response = client.SetDrillThruSetDefaultForMeasure(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Turns the visual unit's inclusion in email notifications on or off.
        /// </summary>
        [WebMethod]
        public string ToggleVUInEmailNotifications(ClientDtoRequestObject.ToggleVUInEmailNotifications clientDtoRequest)
        {
            ClientDtoResponseObject.ToggleVUInEmailNotifications responseData = new ClientDtoResponseObject.ToggleVUInEmailNotifications();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_ToggleVUInEmailNotifications request = new Request_ToggleVUInEmailNotifications();
                request.VisualUnitId = clientDtoRequest.visualUnitId;
                // The toggle value is passed as received.
                request.Toggle = clientDtoRequest.toggle;

                Response_ToggleVUInEmailNotifications response = client.ToggleVUInEmailNotifications(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Looks the patient and order up by the keys given and returns the rows found as a table.
        /// </summary>
        [WebMethod]
        public string PatientLookup(ClientDtoRequestObject.PatientLookup clientDtoRequest)
        {
            ClientDtoResponseObject.PatientLookup responseData = new ClientDtoResponseObject.PatientLookup();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_PatientLookup request = new Request_PatientLookup();
                request.PatientMRN = clientDtoRequest.patientMRN;
                request.AccessionNumber = clientDtoRequest.accessionNumber;
                // The two key fields go through Helper.ConvertToInt32 before they are sent; the
                // MRN and accession number are passed as received.
                request.PatientKey = Helper.ConvertToInt32(clientDtoRequest.patientKey);
                request.FillerOrderKey = Helper.ConvertToInt32(clientDtoRequest.fillerOrderKey);

                Response_PatientLookup response = client.PatientLookup(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    StringBuilder sbResult = new StringBuilder();

                    // Styling done in CSS
                    sbResult.Append("<table id='table_patient_lookup' class='patient-lookup-table'>");

                    // The header row is built from the column names of the result, so the table
                    // adapts to whatever columns the service returns.
                    sbResult.Append("<tr class='patient-lookup-header'>");
                    foreach (DataColumn column in Helper.GetDataSetColumns(response.PatientData))
                    {
                        sbResult.AppendFormat("<td>{0}</td>", Helper.Encode(column.ColumnName, Helper.EncodeType.HTMLEncode));
                    }
                    sbResult.Append("</tr>");

                    foreach (DataRow row in Helper.GetDataSetRows(response.PatientData))
                    {
                        sbResult.Append("<tr class='patient-lookup-row'>");
                        // ItemArray lists values in column order, so each cell lines up with its
                        // header. A null field is DBNull, whose ToString is an empty string, so an
                        // empty cell is written.
                        foreach (object value in row.ItemArray)
                        {
                            sbResult.AppendFormat("<td>{0}</td>", Helper.Encode(value.ToString(), Helper.EncodeType.HTMLEncode));
                        }
                        sbResult.Append("</tr>");
                    }

                    sbResult.Append("</table>");

                    // The HTML is returned only on success; otherwise the service status goes back
                    // and patientDataAsHtml stays unset.
                    responseData.patientDataAsHtml = sbResult.ToString();
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    responseData.status = response.Status;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            return JsonConvert.SerializeObject(responseData);
        }
    }
}
