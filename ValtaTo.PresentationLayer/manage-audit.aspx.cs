/*
 * Serves an admin page for browsing audit records, and both entry points first require the
 * signed-in user to have Admin_User_Manage. Page_Load fills the user filter drop-down, but only on
 * the first request. GetAuditData is a static page web method called by client script with filter
 * and paging values. It asks the service for one page of audit rows and returns them as a
 * ready-made HTML table inside a JSON-serialized response object. The page and the method share no
 * state, and each creates its own ServiceClient.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using System.Web.Services;
using System.Data;
using Newtonsoft.Json;

namespace ValtaTo.PresentationLayer
{
    #region manage_audit

    public partial class manage_audit : BaseAppPage
    {
        #region Methods

        #region Event

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            #region Security

            ServiceClient serviceClient = new ServiceClient();
            bool allowed = false;

            // The check runs on every request, postbacks included, before any data is loaded.
            allowed = UserOperations.IsOperationAllowed(serviceClient.SignedInUserContext, Helper.HLOperation.Admin_User_Manage);
            if (!allowed)
            {
                // Passing true ends the response here, so nothing below runs for a denied user.
                Response.Redirect("~/app/page-access-denied.aspx", true);
            }

            #endregion Security

            // The user list is bound only on the first load, and postbacks reuse the items the
            // page keeps in view state.
            if (!Page.IsPostBack)
            {
                #region Lookup Users

                Request_GetAllUsers requestGetAllUsers = new Request_GetAllUsers();
                Response_GetAllUsers responseGetAllUsers = serviceClient.GetAllUsers(requestGetAllUsers);
                if (responseGetAllUsers.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    DataSet users = responseGetAllUsers.Users;
                    // An expression column computes each row's display text: FirstName A, LastName
                    // B and EmailAddress c give "A B (c)". It needs all three columns in the first
                    // table.
                    users.Tables[0].Columns.Add(
                        "FullName", typeof(string), "FirstName + ' ' + LastName + ' (' + EmailAddress + ')'");
                    filter_user_list.DataSource = users;
                    filter_user_list.DataTextField = "FullName";
                    filter_user_list.DataValueField = "Id";
                    filter_user_list.DataBind();
                    // The blank entry with value -1 is inserted after binding, so it sits above
                    // every user and the list starts with no user chosen.
                    filter_user_list.Items.Insert(0, new ListItem("", "-1"));
                }

                #endregion Lookup Users
            }
        }

        #endregion Page_Load

        #region GetAuditData

        /// <summary>
        /// Being static, the method has no page instance or controls. Everything it uses comes from
        /// clientDtoRequest and a fresh ServiceClient.
        /// </summary>
        [WebMethod]
        public static string GetAuditData(ClientDtoRequestObject.GetAuditData clientDtoRequest)
        {
            ClientDtoResponseObject.GetAuditData clientDtoResponse = new ClientDtoResponseObject.GetAuditData();
            try
            {
                ServiceClient serviceClient = new ServiceClient();

                // Called without the page, so the page's own check is made here too
                if (!UserOperations.IsOperationAllowed(serviceClient.SignedInUserContext, Helper.HLOperation.Admin_User_Manage))
                {
                    // A caller without the operation gets the response object serialized as
                    // constructed, with no table and no status set here.
                    return JsonConvert.SerializeObject(clientDtoResponse);
                }

                #region Request & Response

                StringBuilder auditDataAsHtml = new StringBuilder();

                Request_GetAuditData requestGetAuditData = new Request_GetAuditData();
                // A null auditFrom, auditTo or auditMessage makes Trim throw. That exception lands
                // in the catch below, and the response is returned without a table.
                requestGetAuditData.AuditFrom = clientDtoRequest.auditFrom.Trim();
                requestGetAuditData.AuditTo = clientDtoRequest.auditTo.Trim();
                // auditUser and the paging values pass through unchanged, and no range check is
                // made on pageNumber or pageSize here.
                requestGetAuditData.AuditUser = clientDtoRequest.auditUser;
                requestGetAuditData.AuditMessage = clientDtoRequest.auditMessage.Trim();
                requestGetAuditData.PageNumber = clientDtoRequest.pageNumber;
                requestGetAuditData.PageSize = clientDtoRequest.pageSize;
                Response_GetAuditData responseGetAuditData = serviceClient.GetAuditData(requestGetAuditData);
                if (responseGetAuditData.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    DataSet auditData = responseGetAuditData.AuditData;
                    auditDataAsHtml.Append("<table id='table_audit' class='admin-table audit-table'>");
                    auditDataAsHtml.Append("<tr class='admin-row-header'>");
                    auditDataAsHtml.Append("<td class='audit-on'>Audited On</td>");
                    auditDataAsHtml.Append("<td class='audit-user'>Audit User</td>");
                    auditDataAsHtml.Append("<td class='audit-type'>Audit Type</td>");
                    auditDataAsHtml.Append("<td>Audit Message</td>");
                    auditDataAsHtml.Append("</tr>");
                    // The header row is always written first, so an empty result still gives a
                    // four-column table with one "No audit data found." row spanning all columns.
                    if (Helper.GetDataSetRowCount(auditData) > 0)
                    {
                        foreach (DataRow row in Helper.GetDataSetRows(auditData))
                        {
                            auditDataAsHtml.Append("<tr class='admin-row-data'>");
                            // AuditedOn goes through ConvertToDateTime_AllowNull and then
                            // GetDateTimeFormattedActual before it fills the first cell.
                            auditDataAsHtml.AppendFormat("<td>{0}</td>",
                                Helper.GetDateTimeFormattedActual(Helper.ConvertToDateTime_AllowNull(Helper.GetDataRowFieldValue(row, "AuditedOn"))));
                            // First and last name are HTML-encoded separately and joined by a
                            // space in one cell.
                            auditDataAsHtml.AppendFormat("<td>{0} {1}</td>",
                                Helper.Encode(Helper.GetDataRowFieldValue(row, "FirstName"), Helper.EncodeType.HTMLEncode),
                                Helper.Encode(Helper.GetDataRowFieldValue(row, "LastName"), Helper.EncodeType.HTMLEncode));
                            auditDataAsHtml.AppendFormat("<td>{0}</td>", Helper.GetDataRowFieldValue(row, "AuditType"));
                            auditDataAsHtml.AppendFormat("<td>{0}</td>", Helper.Encode(Helper.GetDataRowFieldValue(row, "AuditMessage"), Helper.EncodeType.HTMLEncode));
                            auditDataAsHtml.Append("</tr>");
                        }
                    }
                    else
                    {
                        auditDataAsHtml.Append("<tr class='admin-row-data'>");
                        auditDataAsHtml.Append("<td colspan='4'>No audit data found.</td>");
                        auditDataAsHtml.Append("</tr>");
                    }
                    auditDataAsHtml.Append("</table>");

                    // statusCode is set to success only here, so the client can tell a built table
                    // apart from every other outcome.
                    clientDtoResponse.auditDataAsHtml = auditDataAsHtml.ToString();
                    clientDtoResponse.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // On a service failure, the service's Status is copied through and
                    // auditDataAsHtml stays unset.
                    clientDtoResponse.status = responseGetAuditData.Status;
                }

                #endregion Request & Response

            }
            catch (Exception exception)
            {
                // If UIHandleError returns, the response built so far is still serialized below,
                // so the client receives JSON.
                ErrorHandler.Instance.UIHandleError(exception);
            }
            return JsonConvert.SerializeObject(clientDtoResponse);
        }

        #endregion GetAuditData

        #endregion Event

        #endregion Methods
    }

    #endregion manage_audit
}
