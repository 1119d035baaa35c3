/*
 * Renders the signed-in page's invitee list as an HTML table built from the service layer, and
 * exposes a static page method that sends invitations in bulk. Page_Load calls BuildInvitees on
 * every request and puts the markup into a container element. SendInvites maps the client's
 * invitees to DTOs, calls the service, and always returns a serialized response object. The two
 * paths share no state; each creates its own ServiceClient.
 */
using System;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Services;

using Newtonsoft.Json;

using ValtaTo.Utilities;
using ValtaTo.ServiceLayer;
using ValtaTo.DataTransferObjects;

namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// The presentation logic for Invite Colleagues
    /// </summary>
    public partial class invite_colleagues : BaseAppPage
    {
        /// <summary>
        /// Handle the PageLoad event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // No IsPostBack check, so the table is rebuilt from the service on every request,
            // postbacks included.
            try
            {
                // Build the list of invitees
                inviteesListData.InnerHtml = BuildInvitees();
            }
            catch (Exception ex)
            {
                // On failure the container keeps its markup from the page.
                ErrorHandler.Instance.UIHandleError(ex);
            }
        }

        /// <summary>
        /// Build the list of Invitees
        /// </summary>
        /// <returns></returns>
        private static string BuildInvitees()
        {
            // The opening tag and header row are always written, so a non-success status yields a
            // header-only table with no message row.
            StringBuilder inviteesHtml = new StringBuilder();

            // Start the table
            inviteesHtml.Append("<table id='tableInvitees' class='admin-table'>");

            // Table headers
            inviteesHtml.Append("<tr class='admin-row-header'>");
            // Five columns in all; the empty-list row spans them with colspan='5', so a column
            // change needs both places updated.
            inviteesHtml.Append("<td style='width:220px;'>Invitee Full Name</td>");
            inviteesHtml.Append("<td>Email Address</td>");
            inviteesHtml.Append("<td>Status</td>");
            inviteesHtml.Append("<td>Invited On</td>");
            inviteesHtml.Append("<td>Actions</td>");
            inviteesHtml.Append("</tr>");

            // Invitees Request
            ServiceClient serviceClient = new ServiceClient();
            // The request is sent with no fields set.
            Request_GetInvitees requestGetInvitees = new Request_GetInvitees();

            // invitees Response
            Response_GetInvitees responseGetInvitees = serviceClient.GetInvitees(requestGetInvitees);

            // Check the response
            if (responseGetInvitees.Status.OperationStatus == MessageStatus.StatusType.Success)
            {
                // Build the rows
                if (responseGetInvitees.Invitees.Count > 0)
                {
                    // One row per invitee, in the order the service returns them.
                    foreach (DTO_Invitee dtoInvitee in responseGetInvitees.Invitees)
                    {
                        inviteesHtml.Append("<tr class='admin-row-data'>");
                        // Values are HTML-encoded because the markup goes into InnerHtml; first
                        // and last name are joined by a space, e.g. "Ana" and "Li" give "Ana Li".
                        inviteesHtml.AppendFormat("<td>{0} {1}</td>", Helper.Encode(dtoInvitee.FirstName, Helper.EncodeType.HTMLEncode), Helper.Encode(dtoInvitee.LastName, Helper.EncodeType.HTMLEncode));
                        inviteesHtml.AppendFormat("<td>{0}</td>", Helper.Encode(dtoInvitee.EmailAddress, Helper.EncodeType.HTMLEncode));
                        inviteesHtml.AppendFormat("<td>{0}</td>", Helper.Encode(dtoInvitee.Status, Helper.EncodeType.HTMLEncode));
                        // The date shown comes from LastUpdatedOn.
                        inviteesHtml.AppendFormat("<td>{0}</td>", Helper.GetDateTimeFormattedFull(Helper.ConvertToDateTime(dtoInvitee.LastUpdatedOn)));

                        // Exact, case-sensitive match: only "Invited" and "Re-invited" get the
                        // Re-invite label, any other status gets a dash.
                        if (dtoInvitee.Status == "Invited" || dtoInvitee.Status == "Re-invited")
                        {
                            inviteesHtml.Append("<td class='sub-info'>Re-invite</td>");
                        }
                        else
                        {
                            inviteesHtml.Append("<td class='sub-info'>-</td>");
                        }

                        inviteesHtml.Append("</tr>");
                    }
                }
                else
                {
                    inviteesHtml.Append("<tr class='admin-row-data'>");
                    // With zero invitees one row offers a link that calls showSendInvitesDialog; a
                    // null Invitees list would throw on Count and end in Page_Load's catch.
                    inviteesHtml.Append("<td colspan='5'>You haven't invited anyone. <a href='javascript:void(0);' onclick='javascript:showSendInvitesDialog(); return false;'>Invite</a> now.</td>");
                    inviteesHtml.Append("</tr>");
                }
            }

            // End the table
            inviteesHtml.Append("</table>");

            // Return the string
            return inviteesHtml.ToString();
        }

        /// <summary>
        /// Send invitation emails in bulk
        /// </summary>
        /// <param name="clientDtoRequest"></param>
        /// <returns></returns>
        [WebMethod]
        public static string SendInvites(ClientDtoRequestObject.Invitees clientDtoRequest)
        {
            // Client Response object
            ClientDtoResponseObject.Invitees clientDtoResponse = new ClientDtoResponseObject.Invitees();

            // Any exception below leaves the response object with its defaults, which is still
            // serialized, so the client gets JSON rather than an HTTP error.
            try
            {
                // Service request
                ServiceClient serviceClient = new ServiceClient();
                Request_SendInvite requestSendEmail = new Request_SendInvite();
                // The message is passed through with no check here.
                requestSendEmail.EmailMessage = clientDtoRequest.message;

                // Create the list of invitees
                System.Collections.Generic.List<DTO_Invitee> invitees = new System.Collections.Generic.List<DTO_Invitee>();

                // Create the invitees
                DTO_Invitee invitee;
                // A null invitees list throws and ends in the catch; an empty list sends a request
                // with no invitees.
                foreach (ClientDtoRequestObject.Invitee dtoRequestInvitee in clientDtoRequest.invitees)
                {
                    // Each invitee
                    invitee = new DTO_Invitee();
                    invitee.FirstName = dtoRequestInvitee.firstName;
                    invitee.LastName = dtoRequestInvitee.lastName;
                    // Fields are copied without trimming or validation, so blank or repeated
                    // addresses reach the service as given.
                    invitee.EmailAddress = dtoRequestInvitee.emailAddress;

                    // Add to the list
                    invitees.Add(invitee);
                }

                // Set the list of invitees
                requestSendEmail.Invitees = invitees;

                // Send the invitation emails now
                Response_SendInvite responseSendEmail = serviceClient.SendInvite(requestSendEmail);

                // Handle response
                if (responseSendEmail.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // Success
                    clientDtoResponse.statusCode = ClientDtoResponseObject.ClientDtoStatusCode.success;
                }
                else
                {
                    // Problem
                    clientDtoResponse.status = responseSendEmail.Status;
                }
            }
            catch (Exception ex)
            {
                // After handling, execution falls through to serialization; statusCode is set only
                // on success and status only on a service failure, so here neither is set.
                ErrorHandler.Instance.UIHandleError(ex);
            }

            // Return
            return JsonConvert.SerializeObject(clientDtoResponse);
        }
    }
}
