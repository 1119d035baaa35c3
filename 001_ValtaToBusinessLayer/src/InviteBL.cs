// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;
using System.Collections.Generic;
using System.Text;
using System.Transactions;
using System.Net.Mail;
using System.Net;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the colleagues the signed-in user invites: listing them, sending
    /// invitations and sending them again, each with an invitation email.
    /// </summary>
    public class InviteBL
    {
        #region GetInvitees

        /// <summary>
        /// Method to retrive the invitees of the signed-in user.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetInvitees</returns>
        public Response_GetInvitees GetInvitees(Request_GetInvitees request, ServiceRequest userContext)
        {
            Response_GetInvitees response = new Response_GetInvitees();
            try
            {
                InviteDAL inviteDAL = new InviteDAL();
                response.Invitees = new List<DTO_Invitee>(inviteDAL.GetInvitees(userContext.SignedInUserId));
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

        #region SendInvite

        /// <summary>
        /// Method to store an invitation for each invitee and email it, with the user's message.
        /// The emails go out only once every invitation is stored.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_SendInvite</returns>
        public Response_SendInvite SendInvite(Request_SendInvite request, ServiceRequest userContext)
        {
            Response_SendInvite response = new Response_SendInvite();
            try
            {
                InviteDAL inviteDAL = new InviteDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    int iStored = 0;
                    foreach (DTO_Invitee invitee in request.Invitees)
                    {
                        invitee.EmailGuid = Guid.NewGuid();
                        if (inviteDAL.SendInvite(userContext.SignedInUserId, ToDALInvitee(invitee)) > 0)          // INSERT
                        {
                            iStored++;
                        }
                    }
                    if (iStored > 0 && iStored == request.Invitees.Count)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }

                if (response.Status.OperationStatus == ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success)
                {
                    foreach (DTO_Invitee invitee in request.Invitees)
                    {
                        this.SendInviteEmail(invitee, request.EmailMessage, userContext);
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region ReInvite

        /// <summary>
        /// Method to mark an invitation of the signed-in user as sent again, and email it again.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_ReInvite</returns>
        public Response_ReInvite ReInvite(Request_ReInvite request, ServiceRequest userContext)
        {
            Response_ReInvite response = new Response_ReInvite();
            try
            {
                InviteDAL inviteDAL = new InviteDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    if (inviteDAL.ReInvite(userContext.SignedInUserId, ToDALInvitee(request.Invitee)) > 0)          // UPDATE
                    {
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }

                if (response.Status.OperationStatus == ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success)
                {
                    this.SendInviteEmail(request.Invitee, null, userContext);
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region ToDALInvitee

        /// <summary>
        /// The data layer takes its own invitee type.
        /// </summary>
        private static DAL_Invitee ToDALInvitee(DTO_Invitee invitee)
        {
            DAL_Invitee dalInvitee = new DAL_Invitee();
            dalInvitee.EmailAddress = invitee.EmailAddress;
            dalInvitee.EmailGuid = invitee.EmailGuid;
            dalInvitee.FirstName = invitee.FirstName;
            dalInvitee.LastName = invitee.LastName;
            return dalInvitee;
        }

        #endregion

        #region SendInviteEmail

        /// <summary>
        /// Send an invitation email to one invitee, with a link to the registration page.
        /// Returns false when sending is switched off or when any step throws.
        /// </summary>
        private bool SendInviteEmail(DTO_Invitee invitee, string emailMessage, ServiceRequest userContext)
        {
            bool bResult = false;
            try
            {
                // If send emails are disabled, just return
                if (!Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.SendEmails_Flag)))
                {
                    return bResult;
                }

                string inviter = userContext.userObject.FirstName + " " + userContext.userObject.LastName;

                StringBuilder strBody = new StringBuilder();
                strBody.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
                strBody.Append("<html>");
                strBody.Append("<head>");
                strBody.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
                strBody.Append("<title>ValtaTo - Invitation</title>");
                strBody.Append("</head>");
                strBody.Append("<body>");

                strBody.Append("<div style=\"border: solid 1px #C0E0F9; width: 600px; font-size: 14px; font-family: Helvetica, Arial, 'Lucida Sans'\">");
                strBody.Append("<div style=\"padding: 10px;\">");
                strBody.Append("<div style=\"font-size: 18px; color: #1F75CC; font-weight: bold; border-bottom: dotted 1px #BBC0F0; padding-bottom: 8px;\">");
                strBody.Append("ValtaTo &ndash; Invitation");
                strBody.Append("</div>");

                strBody.AppendFormat("<p style=\"line-height: 18px; padding: 8px 0 8px 0; margin: 0;\">Dear {0} {1},<br /><br />{2} has invited you to ValtaTo.</p>",
                    Helper.Encode(invitee.FirstName, Helper.EncodeType.TextEncode),
                    Helper.Encode(invitee.LastName, Helper.EncodeType.TextEncode),
                    Helper.Encode(inviter, Helper.EncodeType.TextEncode));

                if (!String.IsNullOrEmpty(emailMessage))
                {
                    strBody.AppendFormat("<p style=\"line-height: 18px; padding: 8px 0 8px 0; margin: 0;\">{0}</p>",
                        Helper.ConvertBreaks(Helper.Encode(emailMessage, Helper.EncodeType.TextEncode)));
                }

                strBody.AppendFormat("<p style=\"line-height: 18px; padding: 8px 0 8px 0; margin: 0;\"><a href='{0}/account/register.aspx'>Register</a> to join.</p>",
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SiteRoot));

                strBody.Append("<p style=\"font-size: 12px; color: #706666; margin-bottom: 0;\">");
                strBody.Append("Note: This email was automatically generated. Please do not respond to this email address.");
                strBody.Append("</p>");
                strBody.Append("</div>");
                strBody.Append("</div>");

                strBody.Append("</body>");
                strBody.Append("</html>");

                SendEmail sendEmail = new SendEmail();
                sendEmail.SmtpServerName = Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerName);
                sendEmail.SmtpServerPort = Convert.ToInt32(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerPort));
                sendEmail.AppSmtpClient.Credentials = new NetworkCredential(
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpAuthUserName),    // SMTP user name
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpAuthUserPass));   // SMTP user password
                sendEmail.AppSmtpClient.EnableSsl = Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerSSL));

                sendEmail.FromEmailAddress = new MailAddress(
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.Support_FromEmailAddress),
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.Support_FromDisplayName)
                    );

                // When development testing is on, the email goes to the test address instead of
                // the invitee.
                if (Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.DevelopmentEmailTesting)))
                {
                    sendEmail.ToEmailAddress = new MailAddress(
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.Support_DevTestEmailAddress),
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.Support_DevDisplayName)
                        );
                }
                else
                {
                    sendEmail.ToEmailAddress = new MailAddress(invitee.EmailAddress, invitee.FirstName + " " + invitee.LastName);
                }

                sendEmail.Subject = "ValtaTo - Invitation from " + inviter;
                sendEmail.Body = strBody.ToString();
                sendEmail.Send();
                bResult = true;
            }
            catch (Exception err)
            {
                // Logged but not rethrown, so the method returns false.
                ErrorHandler.Instance.AppHandleError(err);
            }
            return bResult;
        }

        #endregion
    }
}
