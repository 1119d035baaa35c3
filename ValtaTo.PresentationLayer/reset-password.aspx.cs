/*
 * Code-behind for a two-step password reset page. Without an id in the query string the page asks
 * for an email address, and ButtonSendResetPassword_OnClick asks the service to send a reset
 * email. With an id, Page_Load checks it with the service on the first load only and reveals the
 * new-password panel; that panel's button sends the same id and both password entries to be saved.
 * Each handler shows either the service's messages or a success panel, and hands any exception to
 * the shared UI error handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;

namespace ValtaTo.PresentationLayer
{
    #region reset_password

    public partial class reset_password : BasePage
    {
        #region Methods

        #region Event

        #region Page_Load

        /// <summary>
        /// With the id of the emailed link, checks the link and asks for the new password.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string resetGuid = Helper.GetRequestFieldValue("id", Helper.RequestMethodType.QueryString);
                // Runs only on the first request that carries an id. Postbacks from either button
                // skip it, so the link is checked once per page view.
                if (!Page.IsPostBack && !string.IsNullOrEmpty(resetGuid))
                {
                    // The email form is hidden whether or not the link turns out to be valid.
                    panel_email_address.Visible = false;

                    Request_UserVerifyResetPassword requestUserVerifyResetPassword = new Request_UserVerifyResetPassword();
                    requestUserVerifyResetPassword.ResetGuid = resetGuid;

                    ServiceClient serviceClient = new ServiceClient();
                    Response_UserVerifyResetPassword responseUserVerifyResetPassword = serviceClient.VerifyResetPassword(requestUserVerifyResetPassword);
                    if (responseUserVerifyResetPassword.Status.OperationStatus == MessageStatus.StatusType.Failure)
                    {
                        status_message.Visible = true;
                        status_message.InnerHtml = string.Format("Sorry, this reset password link is not valid or has been used already. You can <a href='{0}/account/reset-password.aspx'>request us</a> to send another reset password email.",
                            Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                    }
                    else
                    {
                        // Only a successful check reveals the new-password panel. The id is not
                        // stored anywhere, because ButtonSetNewPassword_OnClick reads it from the
                        // query string again.
                        panel_new_password.Visible = true;
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
            }
        }

        #endregion Page_Load

        #region ButtonSendResetPassword_OnClick

        protected void ButtonSendResetPassword_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Reset to the initial state so a retry does not leave a message or success panel
                // from an earlier attempt showing.
                page_initial_content.Visible = true;
                page_send_success_content.Visible = false;
                status_message.Visible = false;

                valmsg_text_email_address.InnerHtml = "";

                Request_UserInitiateResetPassword requestUserInitiateResetPassword = new Request_UserInitiateResetPassword();
                // The address is trimmed and lower-cased before it is sent, so surrounding spaces
                // and capital letters in what was typed make no difference; signin normalises the
                // address the same way.
                requestUserInitiateResetPassword.EmailAddress = text_email_address.Value.Trim().ToLower();

                ServiceClient serviceClient = new ServiceClient();
                Response_UserInitiateResetPassword responseUserInitiateResetPassword = serviceClient.InitiateResetPassword(requestUserInitiateResetPassword);
                if (responseUserInitiateResetPassword.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    status_message.Visible = true;
                    status_message.InnerHtml = "Sorry, sending the reset password email failed. Please check the email address and try again.";

                    MessageResult messageResult;

                    #region EmailAddress

                    // Only a message keyed EmailAddress is placed beside the field. Any other keys
                    // in MessageResults are ignored here, and only the general status text shows.
                    if (responseUserInitiateResetPassword.Status.MessageResults.TryGetValue("EmailAddress", out messageResult))
                    {
                        valmsg_text_email_address.InnerHtml = messageResult.Message;
                    }

                    #endregion EmailAddress
                }
                else
                {
                    page_initial_content.Visible = false;
                    page_send_success_content.Visible = true;
                    // The echoed address is HTML-encoded because it is user input written into
                    // InnerHtml.
                    label_emailaddress_success.InnerHtml = HttpUtility.HtmlEncode(requestUserInitiateResetPassword.EmailAddress);
                }
            }
            catch (Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
            }
        }

        #endregion ButtonSendResetPassword_OnClick

        #region ButtonSetNewPassword_OnClick

        protected void ButtonSetNewPassword_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Same reset as the send handler: initial content shown, success and status
                // hidden, and field messages cleared, so errors from a previous try do not remain.
                page_initial_content.Visible = true;
                page_success_content.Visible = false;
                status_message.Visible = false;

                valmsg_text_password.InnerHtml = "";
                valmsg_text_reenter_password.InnerHtml = "";

                Request_UserSetNewPassword requestUserSetNewPassword = new Request_UserSetNewPassword();
                // The id is read again from the query string of this postback; nothing is carried
                // over from Page_Load.
                requestUserSetNewPassword.ResetGuid = Helper.GetRequestFieldValue("id", Helper.RequestMethodType.QueryString);
                // Both entries go to the service exactly as typed, without trimming and without
                // being compared here.
                requestUserSetNewPassword.Password = text_password.Value;
                requestUserSetNewPassword.ReenterPassword = text_reenter_password.Value;

                ServiceClient serviceClient = new ServiceClient();
                Response_UserSetNewPassword responseUserSetNewPassword = serviceClient.SetNewPassword(requestUserSetNewPassword);
                if (responseUserSetNewPassword.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    status_message.Visible = true;
                    status_message.InnerHtml = "Sorry, setting the new password failed. Please correct the errors below and try again.";

                    MessageResult messageResult;

                    #region Password

                    // Each message is matched by its key to the field it belongs to. A key with no
                    // matching field on this page is not displayed.
                    if (responseUserSetNewPassword.Status.MessageResults.TryGetValue("Password", out messageResult))
                    {
                        valmsg_text_password.InnerHtml = messageResult.Message;
                    }

                    #endregion Password

                    #region ReenterPassword

                    if (responseUserSetNewPassword.Status.MessageResults.TryGetValue("ReenterPassword", out messageResult))
                    {
                        valmsg_text_reenter_password.InnerHtml = messageResult.Message;
                    }

                    #endregion ReenterPassword
                }
                else
                {
                    page_initial_content.Visible = false;
                    page_success_content.Visible = true;
                }
            }
            catch (Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
            }
        }

        #endregion ButtonSetNewPassword_OnClick

        #endregion Event

        #endregion Methods
    }

    #endregion reset_password
}
