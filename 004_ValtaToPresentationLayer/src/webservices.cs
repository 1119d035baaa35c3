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
        /// <summary>
        /// This is a cache key prefix. It must not collide with other keys kept in the same cache.
        /// </summary>
        private const string VUCacheKey = "Cache_RunVU_";

        /// <summary>
        /// Returns the first table of the user's visual unit settings for one dashboard. If the
        /// status is not Ok, or on any exception, the default response is serialized without a
        /// success code.
        /// </summary>
        [WebMethod]
        public string GetUserVisualUnitsInfo(ClientDtoRequestObject.GetUserVisualUnitsInfo clientDtoRequest)
        {
            ClientDtoResponseObject.GetUserVisualUnitsInfo responseData = new ClientDtoResponseObject.GetUserVisualUnitsInfo();

            try
            {
                ServiceClient client = new ServiceClient();

                Request_GetUserVisualUnitsInfo request = new Request_GetUserVisualUnitsInfo();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetUserVisualUnitsInfo response = client.GetUserVisualUnitsInfo(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                {
                    responseData.userVisualUnitsInfo = response.UserVisualUnit.Tables[0];
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.UIHandleError(ex);
            }

            // Serialization always runs. Even after an exception, the caller receives JSON
            // containing the default status values.
            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Returns the first table of the visual units placed on one dashboard. It fails softly to
        /// a default response in the same way as the other methods.
        /// </summary>
        [WebMethod]
        public string GetDashBoardVisualUnits(ClientDtoRequestObject.GetDashBoardVUs clientDtoRequest)
        {
            ClientDtoResponseObject.GetDashBoardVUs responseData = new ClientDtoResponseObject.GetDashBoardVUs();

            try
            {
                ServiceClient client = new ServiceClient();
                // This checks the signed-in context before any service call is made. A failure
                // here lands in the catch block and returns the default response.
                client.AssertContext();

                Request_GetDashBoardVisualUnits request = new Request_GetDashBoardVisualUnits();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetDashBoardVisualUnits response = client.GetDashBoardVisualUnits(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                {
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
                // An expCol value of 0 stores "Y" (collapsed) and any other value stores "N"
                // (expanded). So 0 means the client is collapsing the unit, and 1 or 2 both mean
                // expanding.
                request.Collapsed = (clientDtoRequest.expCol.Equals(0)) ? "Y" : "N";

                Response_SetUserVisualUnit_Collapsed response = client.SetUserVisualUnit_Collapsed(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                {
                    // The updated unit settings are returned so the client can refresh that unit's
                    // state.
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
        /// Builds the notes table as an HTML fragment on the server. The client inserts it
        /// directly, so the ids and the inline handlers form a contract with the client script.
        /// </summary>
        [WebMethod]
        public string GetDashBoardNotes(ClientDtoRequestObject.GetDashBoardNotes clientDtoRequest)
        {
            ClientDtoResponseObject.GetDashBoardNotes responseData = new ClientDtoResponseObject.GetDashBoardNotes();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                StringBuilder sbResult = new StringBuilder();

                Request_GetDashBoardNotes request = new Request_GetDashBoardNotes();
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_GetDashBoardNotes response = client.GetDashBoardNotes(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                {
                    // This is the current user
                    int userId = response.UserId;

                    // These are the notes for the dashboard
                    DataSet dataSet = response.DashBoardNotes;

                    int count = Helper.GetDataSetRowCount(dataSet);

                    // Styling done in CSS
                    sbResult.Append("<table id='table_dashboard_notes' class='db-notes-table'>"); 

                    if (count > 0)
                    {
                        // The current time is read once before the loop. Every note's relative age
                        // is then measured against the same instant, even if building the rows
                        // takes time.
                        DateTime nowDate = DateTime.Now;

                        foreach (DataRow row in Helper.GetDataSetRows(dataSet))
                        {
                            string noteId = Helper.ConvertToString(row["Id"]);
                            // The name is built by concatenating FirstName and LastName with
                            // ToString. It is encoded only when written out, so a missing last
                            // name still gives a trailing space rather than an error.
                            string userName = row["FirstName"].ToString() + " " + row["LastName"].ToString();
                            DateTime createdOn = Helper.ConvertToDateTime(row["CreatedOn"]);
                            string createdOnFull = Helper.GetDateTimeFormattedFull(createdOn);
                            string createdOnDiff = Helper.GetDateTimeFormattedDiff(nowDate, createdOn);

                            // <tr id="row_dashboard_note_5">
                            sbResult.AppendFormat("<tr id='row_dashboard_note_{0}'>", noteId);

                            // Only the user name is HTML-encoded here. The full date goes into a
                            // single-quoted title attribute, and the relative date goes into the
                            // div body. Both must stay free of quote characters for the markup to
                            // stay well formed.
                            sbResult.AppendFormat("<td class='db-note-name'><div>{0}</div><div class='smaller sub-info' title='{1}'>{2}</div></td>", Helper.Encode(userName, Helper.EncodeType.HtmlEncodeAll), createdOnFull, createdOnDiff);

                            // Line breaks of the encoded note are replaced with <br />
                            sbResult.AppendFormat("<td class='db-note-note'>{0}</td>", Helper.ConvertBreaks(Helper.Encode(row["Note"].ToString(), Helper.EncodeType.HtmlEncodeAll)));

                            // Only the author of a note can delete it
                            if (Helper.ConvertToInt32(row["UserId"]) == userId)
                            {
                                // The note id appears twice. It forms the element id that the
                                // client uses to remove the row, and it is passed as a bare,
                                // unquoted argument to the dialog script. The id must therefore
                                // stay numeric to keep the inline script valid.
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
                        // When there are no notes, one empty row with note id 0 is still emitted.
                        // The client script depends on it. Real note ids come from the service, so
                        // this row can be told apart from a real note row.
                        sbResult.Append("</tr>");
                    }

                    sbResult.Append("</table>");

                    // The count is returned separately from the HTML. The client can then tell "no
                    // notes" from a table that holds only the placeholder row.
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

        /// <summary>
        /// Adds a note and returns a single ready-made table row for the client to append. This
        /// avoids reloading the whole notes list.
        /// </summary>
        [WebMethod]
        public string AddNewDashBoardNote(ClientDtoRequestObject.AddNewDashBoardNote clientDtoRequest)
        {
            ClientDtoResponseObject.AddNewDashBoardNote responseData = new ClientDtoResponseObject.AddNewDashBoardNote();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_AddNewDashBoardNote request = new Request_AddNewDashBoardNote();
                request.DashBoardId = clientDtoRequest.dashBoardId;
                request.Note = clientDtoRequest.dashBoardNote;

                Response_AddNewDashBoardNote response = client.AddNewDashBoardNote(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                {
                    // id takes on the role of noteId for DELETING it if that's the case
                    string noteId = Helper.ConvertToString(response.DashBoardNoteId);

                    // ideally the response should provide the userName along with createdOn
                    string userName = "(unknown)";

                    Request_GetUserData requestUserData = new Request_GetUserData();
                    // The author name for the new row is looked up separately for the signed-in
                    // user. If that lookup fails, the row still renders with "(unknown)" and the
                    // method still reports success.
                    requestUserData.OtherUserId = client.SignedInUserContext.SignedInUserId;
                    Response_GetUserData responseUserData = client.GetUser(requestUserData);
                    if (responseUserData.Status.OperationStatus == MessageStatus.StatusType.Ok)
                    {
                        userName = responseUserData.UserObject.FirstName + " " + responseUserData.UserObject.LastName;
                    }
                    
                    DateTime nowDate = DateTime.Now;
                    string createdOnFull = Helper.GetDateTimeFormattedFull(response.CreatedOn);
                    // The creation time comes from the service response, not from the local clock.
                    // The relative text is measured against the local "now", so clock skew between
                    // the two machines can shift it.
                    string createdOnDiff = Helper.GetDateTimeFormattedDiff(nowDate, response.CreatedOn);

                    StringBuilder createdNote = new StringBuilder();

                    // <tr id="row_dashboard_note_5">
                    createdNote.AppendFormat("<tr id='row_dashboard_note_{0}'>", noteId);

                    createdNote.AppendFormat("<td class='db-note-name'><div>{0}</div><div class='smaller sub-info' title='{1}'>{2}</div></td>", Helper.Encode(userName, Helper.EncodeType.HtmlEncodeAll), createdOnFull, createdOnDiff);

                    // Need to replace line breaks with <br />, now done in ConvertBreaks() method
                    createdNote.AppendFormat("<td class='db-note-note'>{0}</td>", Helper.ConvertBreaks(Helper.Encode(clientDtoRequest.dashBoardNote, Helper.EncodeType.HtmlEncodeAll)));

                    // The author of the new note can delete it
                    createdNote.AppendFormat("<td class='db-note-actions'><a id='link_delete_dashboard_note_{0}' href='javascript:void(0);' onclick='javascript:valtaToWorkspace.showDeleteDashBoardNoteDialog({1}); return false;'>Delete</a></td>", noteId, noteId);

                    // </tr>
                    createdNote.Append("</tr>");

                    // Data for $("#thebox").append("yourData");
                    responseData.rowNewDashBoardNote = createdNote.ToString();

                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // On a non-Ok status, the service's status object is passed back so the client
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
        /// Reports success only when the service returns Ok. The client must remove the row itself
        /// after a successful response.
        /// </summary>
        [WebMethod]
        public string DeleteDashBoardNote(ClientDtoRequestObject.DeleteDashBoardNote clientDtoRequest)
        {
            ClientDtoResponseObject.DeleteDashBoardNote responseData = new ClientDtoResponseObject.DeleteDashBoardNote();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_DeleteDashBoardNote request = new Request_DeleteDashBoardNote();
                request.NoteId = clientDtoRequest.noteId;

                Response_DeleteDashBoardNote response = client.DeleteDashBoardNote(request);

                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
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
        /// Lists every visual unit with its author name and a readable creation line. Author names
        /// are resolved through a second call that fetches all users.
        /// </summary>
        [WebMethod]
        public string GetAllVisualUnits(ClientDtoRequestObject.GetAllVisualUnits clientDtoRequest)
        {
            ClientDtoResponseObject.GetAllVisualUnits responseData = new ClientDtoResponseObject.GetAllVisualUnits();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_GetAllVisualUnits request = new Request_GetAllVisualUnits();

                Response_GetAllVisualUnits response = client.GetAllVisualUnits(request);

                // user_names dictionary is used for showing created by
                Request_GetAllUsers requestAllUsers = new Request_GetAllUsers();
                Response_GetAllUsers responseAllUsers = client.GetAllUsers(requestAllUsers);
                
                Dictionary<int, string> user_names = new Dictionary<int, string>();
                string UserName = "";
                // This holds -1 only until the first user row is read. The loop below reuses both
                // variables.
                int UserId = -1;
                // If the user lookup fails, the dictionary stays empty and every unit's author
                // falls back to "- unknown -". The unit list itself is still returned.
                if (responseAllUsers.Status.OperationStatus == MessageStatus.StatusType.Ok)
                {
                    foreach (DataRow row in Helper.GetDataSetRows(responseAllUsers.Users))
                    {
                        UserName = string.Format("{0} {1}", Helper.GetDataRowFieldValue(row, "FirstName"), Helper.GetDataRowFieldValue(row, "LastName"));
                        UserId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "Id"));
                        // Dictionary.Add throws on a duplicate key. If two user rows share an Id,
                        // the whole method ends in the catch block and returns an unsuccessful
                        // response with no units.
                        user_names.Add(UserId, UserName);
                    }
                }

                int VisualUnitId;
                ClientDto.BriefVisualUnitInfo VUInfo;

                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                {
                    foreach (DataRow row in Helper.GetDataSetRows(response.VisualUnits))
                    {
                        VisualUnitId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "Id"));

                        VUInfo = new ClientDto.BriefVisualUnitInfo();
                        VUInfo.id = VisualUnitId;
                        VUInfo.name = Helper.ConvertToString(Helper.GetDataRowFieldValue(row, "Name"));
                        VUInfo.description = Helper.ConvertToString(Helper.GetDataRowFieldValue(row, "Description"));

                        // Only the HorizontalCardinal viewer type counts as a summary. Every other
                        // type, including the chart types, is reported as "Detailed".
                        if (Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "ViewerType")) == (int)Helper.VisualUnitViewerType.HorizontalCardinal)
                            VUInfo.isSummary = true;
                        else
                            VUInfo.isSummary = false;

                        VUInfo.userId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(row, "UserId"));

                        // TryGetValue overwrites UserName even on a miss, setting it to null. That
                        // is why the else branch assigns createdBy explicitly instead of relying
                        // on the previous value.
                        if (user_names.TryGetValue(VUInfo.userId, out UserName))
                        {
                            VUInfo.createdBy = UserName;
                        }
                        else
                        {
                            VUInfo.createdBy = "- unknown -";
                        }

                        // The date is formatted with the server's current culture. For example, a
                        // CreatedOn of 3 March 2014 gives "Mar 3, 2014" under an English culture.
                        VUInfo.createdOn = Helper.ConvertToDateTime(Helper.GetDataRowFieldValue(row, "CreatedOn")).ToString("MMM d, yyyy");

                        // This text is composed from values already resolved above. For example, a
                        // summary unit by user "Ann Lee" created on "Mar 3, 2014" yields "Summary
                        // report created by Ann Lee on Mar 3, 2014".
                        VUInfo.lastUpdatedOn = string.Format("{0} report created by {1} on {2}", 
                                                             ((VUInfo.isSummary) ? "Summary" : "Detailed"), VUInfo.createdBy, VUInfo.createdOn);

                        responseData.visualUnitInfo.Add(VUInfo);
                    }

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
        /// This returns true only for the four bar and line viewer types. Every other viewer type
        /// returns false.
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

        [WebMethod]
        public string GetUserDashBoards(ClientDtoRequestObject.GetUserDashBoards clientDtoRequest)
        {
            ClientDtoResponseObject.GetUserDashBoards responseData = new ClientDtoResponseObject.GetUserDashBoards();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                // The current dashboard id is read from the user's stored preferences, not from
                // the request. It is returned with the list so the client can mark which dashboard
                // is selected.
                int currentDashBoardId = HelperUI.GetUserPreference<int>(typeof(int), Helper.UserPreference.DashBoardId, client);

                Helper.UserType userType = Helper.UserType.Unknown;
                userType = client.SignedInUserContext.SignedInUserType;

                // A superuser gets every dashboard, while any other user type gets only their own
                // and shared dashboards. Both branches fill the response the same way.
                if (userType == Helper.UserType.Superuser)
                {
                    Request_GetAllDashBoards request = new Request_GetAllDashBoards();
                    Response_GetAllDashBoards response = client.GetAllDashBoards(request);
                    if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                    {
                        responseData.currentDashBoardId = currentDashBoardId;
                        responseData.userDashBoards = response.DashBoards.Tables[0];
                        responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                    }
                }
                else
                {
                    Request_GetUserDashBoards request = new Request_GetUserDashBoards();
                    Response_GetUserDashBoards response = client.GetUserDashBoards(request);
                    if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                    {
                        responseData.currentDashBoardId = currentDashBoardId;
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
        /// Builds the share list as HTML list items, one per user. The actions shown depend on each
        /// user's share type.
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
                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
                {
                    DataSet dataSetUsers = response.Users;

                    StringBuilder sbResult = new StringBuilder();

                    int userId;
                    string shareType;

                    // Styling done in CSS
                    foreach (DataRow dataUser in Helper.GetDataSetRows(dataSetUsers))
                    {
                        // The user id is numeric and goes straight into element ids and inline
                        // script arguments, so it needs no encoding. The first and last names are
                        // encoded below.
                        userId = Helper.ConvertToInt32(Helper.GetDataRowFieldValue(dataUser, "Id"));

                        // <li id='user_{0}'">
                        sbResult.AppendFormat("<li id='user_{0}'>", userId);

                        // ACTION PART BEGIN / enable-disable (via JS) based on actions performed

                        // <div class="float-right">
                        sbResult.Append("<div class='float-right share-dashboard-list-action app-ui-dialog'>");

                        // Either Shared/Personal/Not Shared/Shared via Role
                        shareType = Helper.GetDataRowFieldValue(dataUser, "ShareType");

                        // An empty or null ShareType means not shared. Both the "share" and
                        // "remove share" blocks are emitted, and the second is hidden, so the
                        // client can swap between them after an action without reloading the list.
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
                                              Helper.Encode(Helper.GetDataRowFieldValue(dataUser, "FirstName"), Helper.EncodeType.HtmlEncodeAll), 
                                              Helper.Encode(Helper.GetDataRowFieldValue(dataUser, "LastName"), Helper.EncodeType.HtmlEncodeAll));

                        // </li>
                        sbResult.Append("</li>");
                    }

                    // If the service returns no user rows, this is an empty string and the call
                    // still reports success.
                    responseData.userDataAsHtml = sbResult.ToString();
                    responseData.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // On a non-Ok status, the service status is passed through and userDataAsHtml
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

        [WebMethod]
        public string ShareDashBoardUser(ClientDtoRequestObject.ShareDashBoardUser clientDtoRequest)
        {
            ClientDtoResponseObject.ShareDashBoardUser responseData = new ClientDtoResponseObject.ShareDashBoardUser();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_ShareDashBoardUser request = new Request_ShareDashBoardUser();
                // The same request type serves both share and remove share. Here userId is the
                // user being granted access.
                request.UserToShareWith = clientDtoRequest.userId;
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_ShareDashBoardUser response = client.ShareDashBoardUser(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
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

        [WebMethod]
        public string RemoveShareDashBoardUser(ClientDtoRequestObject.ShareDashBoardUser clientDtoRequest)
        {
            ClientDtoResponseObject.ShareDashBoardUser responseData = new ClientDtoResponseObject.ShareDashBoardUser();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_RemoveShareDashBoardUser request = new Request_RemoveShareDashBoardUser();
                // Here userId is the user whose share is being removed.
                request.UserSharedWith = clientDtoRequest.userId;
                request.DashBoardId = clientDtoRequest.dashBoardId;

                Response_RemoveShareDashBoardUser response = client.RemoveShareDashBoardUser(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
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

        [WebMethod]
        public string ReorderUserDashBoards(ClientDtoRequestObject.ReorderUserDashBoards clientDtoRequest)
        {
            ClientDtoResponseObject.ReorderUserDashBoards responseData = new ClientDtoResponseObject.ReorderUserDashBoards();

            try
            {
                ServiceClient client = new ServiceClient();
                client.AssertContext();

                Request_ReorderUserDashBoards request = new Request_ReorderUserDashBoards();
                // The ids are passed through in the order the client sent them. That order is the
                // new ordering of the user's dashboards.
                request.DashBoardIds = clientDtoRequest.dashBoardIds;

                Response_ReorderUserDashBoards response = client.ReorderUserDashBoards(request);
                if (response.Status.OperationStatus == MessageStatus.StatusType.Ok)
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
    }
}
