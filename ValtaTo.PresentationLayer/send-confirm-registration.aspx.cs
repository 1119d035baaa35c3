/*
 * Resends the registration confirmation email for an address the user types. The click handler
 * resets the view and sends the trimmed, lower-cased address to the service. On failure it shows a
 * summary explaining, by account status, why no email was sent, plus any message returned for the
 * EmailAddress field. On success it swaps to a panel that shows the address.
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
    #region send_confirm_registration

    public partial class send_confirm_registration : BasePage
    {
        #region Methods

        #region Event

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #endregion Page_Load

        #region ButtonSendConfirmRegistration_OnClick

        protected void ButtonSendConfirmRegistration_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Each click starts from the form view with no summary and no field message, so
                // text from an earlier attempt does not carry over.
                page_send_confirm_registration_content.Visible = true;
                page_send_confirm_registration_success_content.Visible = false;
                status_message.Visible = false;

                valmsg_text_email_address.InnerHtml = "";

                Request_UserSendConfirmRegistration requestUserSendConfirmRegistration = new Request_UserSendConfirmRegistration();
                requestUserSendConfirmRegistration.EmailAddress = text_email_address.Value.Trim().ToLower();

                ServiceClient serviceClient = new ServiceClient();
                Response_UserSendConfirmRegistration responseUserSendConfirmRegistration =
                    serviceClient.SendConfirmRegistration(requestUserSendConfirmRegistration);
                // Only an explicit Failure status counts as failure, and any other status takes
                // the success branch.
                if (responseUserSendConfirmRegistration.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    status_message.Visible = true;
                    status_message.InnerHtml = "Sorry, sending confirm registration email failed. Please correct the errors below and try again.";
                    // Equals is called on Field itself, so a null Field throws and is handled by
                    // the catch below.
                    if (responseUserSendConfirmRegistration.Status.OperationResult.Field.Equals("SendConfirmRegistrationFailed"))
                    {
                        // This replaces the generic summary and ends with a space, because the
                        // branches below append to it and the last one starts without a line
                        // break.
                        status_message.InnerHtml = "Sorry, sending confirm registration email failed. ";

                        string userStatus = responseUserSendConfirmRegistration.UserStatus;
                        // Each listed status appends its own explanation. Any other status, null
                        // included, takes the final branch and is reported as the address not
                        // being found.
                        if (userStatus is "Confirmed")
                        {
                            status_message.InnerHtml += "<br /><br />You have confirmed your registration, but waiting for ValtaTo administrator's approval.";
                        }
                        else if (userStatus is "Approved")
                        {
                            status_message.InnerHtml += string.Format("<br /><br />Your registration is already confirmed and approved. You can <a href='{0}/account/signin.aspx'>sign in</a> to use the application.",
                                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                        }
                        else if (userStatus is "Rejected")
                        {
                            status_message.InnerHtml += "<br /><br />Your registration has been received, but has been rejected by ValtaTo administrator.";
                        }
                        else if (userStatus is "Deleted")
                        {
                            status_message.InnerHtml += "<br /><br />Your account has been deleted by ValtaTo administrator.";
                        }
                        else
                        {
                            // Both placeholders take the same ApplicationFullURL value, one for
                            // the support link and one for the register link.
                            status_message.InnerHtml += string.Format("Email address not found. <br /><br />If you are certain that you have registered, please <a href='{0}/pages/contact-support.aspx'>contact support</a> and we will find your details. Otherwise, you can <a href='{1}/account/register.aspx'>register</a> for a new account.",
                                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL),
                                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                        }
                    }

                    MessageResult messageResult;

                    #region EmailAddress

                    if (responseUserSendConfirmRegistration.Status.MessageResults.TryGetValue("EmailAddress", out messageResult))
                    {
                        valmsg_text_email_address.InnerHtml = messageResult.Message;
                    }

                    #endregion EmailAddress
                }
                else
                {
                    page_send_confirm_registration_content.Visible = false;
                    page_send_confirm_registration_success_content.Visible = true;
                    // The address is read from the box again and normalized the same way as the
                    // request, then encoded for display.
                    label_emailaddress_success.InnerHtml = HttpUtility.HtmlEncode(text_email_address.Value.Trim().ToLower());
                }
            }
            catch (Exception exception)
            {
                // Any exception goes to the shared UI error handler, and the controls keep the
                // state set so far.
                ErrorHandler.Instance.UIHandleError(exception);
            }
        }

        #endregion ButtonSendConfirmRegistration_OnClick

        #endregion Event

        #endregion Methods
    }

    #endregion send_confirm_registration
}
