/*
 * Runs the account registration form. The first load points the terms-of-service link at the main
 * website, ties the checkbox label to the checkbox, and fills the role list from the service. On
 * submit, ButtonRegister_OnClick resets the page, builds a registration request from the inputs
 * and sends it. A failure shows a summary, extra guidance by account status when the email is
 * taken, and per-field messages keyed by field name. Success swaps the form for a confirmation
 * panel. Validate_TermsOfService passes only when the checkbox is ticked.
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
    #region register

    public partial class register : BasePage
    {
        #region Methods

        #region Event

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    // The link is built from the MainWebsiteFullURL setting: a setting of X gives
                    // X/pages/terms-of-service.aspx.
                    link_tos.HRef = string.Format("{0}/pages/terms-of-service.aspx", Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                    // The label is an HtmlGenericControl, so its for attribute is set by hand. It
                    // uses ClientID, the rendered id, which can differ from the server id inside
                    // naming containers.
                    label_terms_of_service.Attributes["for"] = check_terms_of_service.ClientID;

                    ServiceClient serviceClient = new ServiceClient();

                    Request_GetUserRoles requestGetUserRoles = new Request_GetUserRoles();
                    Response_GetUserRoles responseGetUserRoles = serviceClient.GetUserRoles(requestGetUserRoles);
                    // Roles bind with Name as text and Id as value. The placeholder is inserted
                    // after binding with value -1, so it sits first and an untouched list submits
                    // -1.
                    list_user_roles.DataSource = responseGetUserRoles.UserRoles;
                    list_user_roles.DataTextField = "Name";
                    list_user_roles.DataValueField = "Id";
                    list_user_roles.DataBind();
                    list_user_roles.Items.Insert(0, new ListItem("- select a role -", "-1"));
                }
            }
            catch (Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
            }
        }

        #endregion Page_Load

        #region ValidateEventAgreeTermsOfService

        /// <summary>
        /// The handler ignores e.Value and looks only at the checkbox, so the validator fails
        /// whenever the box is unticked.
        /// </summary>
        protected void Validate_TermsOfService(object sender, System.Web.UI.WebControls.ServerValidateEventArgs e)
        {
            e.IsValid = check_terms_of_service.Checked;
        }

        #endregion ValidateEventAgreeTermsOfService

        #region ButtonRegister_OnClick

        protected void ButtonRegister_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Every click starts from the form view with no summary and empty field messages.
                // This stops messages from an earlier attempt lingering beside fields that now
                // pass.
                page_initial_content.Visible = true;
                page_success_content.Visible = false;
                status_message.Visible = false;

                valmsg_text_first_name.InnerHtml = "";
                valmsg_text_last_name.InnerHtml = "";
                valmsg_text_email_address.InnerHtml = "";
                valmsg_text_password.InnerHtml = "";
                valmsg_text_reenter_password.InnerHtml = "";
                valmsg_list_user_roles.InnerHtml = "";
                valmsg_text_organization_name.InnerHtml = "";
                valmsg_text_npi.InnerHtml = "";
                valmsg_check_terms_of_service.InnerHtml = "";

                Request_UserRegister requestUserRegister = new Request_UserRegister();
                // The email is trimmed and lower-cased, so " Name@Host " is sent as "name@host".
                // That normalized value is the one shown in later messages.
                requestUserRegister.EmailAddress = text_email_address.Value.Trim().ToLower();
                requestUserRegister.FirstName    = text_first_name.Value.Trim();
                requestUserRegister.LastName     = text_last_name.Value.Trim();
                // Passwords are sent exactly as typed, without trimming, so leading or trailing
                // spaces are part of them.
                requestUserRegister.Password     = text_password.Value;
                requestUserRegister.ReenterPassword = text_reenter_password.Value;
                // A non-numeric value would make Convert.ToInt32 throw into the catch below. The
                // placeholder converts to -1 and is sent as is.
                requestUserRegister.RoleId          = Convert.ToInt32(list_user_roles.Value);
                requestUserRegister.NationalProviderID = text_npi.Value.Trim();
                requestUserRegister.OrganizationName = text_organization_name.Value.Trim();
                requestUserRegister.AgreeTOS           = check_terms_of_service.Checked;

                ServiceClient serviceClient = new ServiceClient();
                Response_UserRegister responseUserRegister = serviceClient.UserRegister(requestUserRegister);
                // Only an explicit Failure status counts as failure, and any other status takes
                // the success branch.
                if (responseUserRegister.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    status_message.Visible = true;
                    status_message.InnerHtml = "Sorry, registration failed. Please correct the errors below and try again.";
                    // Field carries a reason code here, and only EmailAddressAlreadyRegistered
                    // replaces the generic summary.
                    if (responseUserRegister.Status.OperationResult.Field == "EmailAddressAlreadyRegistered")
                    {
                        // The address came from user input, so it is HTML-encoded before being put
                        // into the summary markup.
                        status_message.InnerHtml = string.Format("Sorry, registration failed. Email address: {0} is already registered with ValtaTo.",
                            "<span class='strong'>" + HttpUtility.HtmlEncode(requestUserRegister.EmailAddress) + "</span>");

                        // The constant patterns compare strings by value. A null or unlisted
                        // status adds nothing after the summary.
                        string userStatus = responseUserRegister.UserStatus;
                        if (userStatus is "Registered")
                        {
                            // Each status appends its own guidance, with links built from
                            // ApplicationFullURL. Registered, for example, links to the
                            // resend-confirmation page.
                            status_message.InnerHtml += string.Format("<br /><br />Your email address is not confirmed yet. Please confirm your registration by clicking on the confirmation link in the email that was sent to you. If you have not received the email, you can <a href='{0}/account/send-confirm-registration.aspx'>request us</a> to send another confirm registration email.",
                                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                        }

                        else if (userStatus is "Confirmed")
                        {
                            status_message.InnerHtml += string.Format("<br /><br />You have confirmed your registration, but waiting for ValtaTo administrator's approval. Please wait for few days and if you have not received any approval email by then, please <a href='{0}/pages/contact-support.aspx'>contact support</a>.",
                                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                        }

                        else if (userStatus is "Approved")
                        {
                            status_message.InnerHtml += string.Format("<br /><br />Your registration is already confirmed and approved. You can <a href='{0}/account/signin.aspx'>sign in</a> to use the application.",
                                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                        }

                        else if (userStatus is "Rejected")
                        {
                            status_message.InnerHtml += string.Format("<br /><br />Your registration has been received, but has been rejected by ValtaTo administrator. <a href='{0}/pages/contact-support.aspx'>Contact support</a> to get more information and to rectify the problem.",
                                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                        }

                        else if (userStatus is "Deleted")
                        {
                            status_message.InnerHtml += string.Format("<br /><br />Your account has been deleted by ValtaTo administrator. <a href='{0}/pages/contact-support.aspx'>Contact support</a> to get more information and to rectify the problem.",
                                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                        }
                    }

                    // One out variable is reused for every lookup. A field message appears only
                    // when the service returned an entry under that exact key.
                    MessageResult messageResult;

                    #region FirstName

                    if (responseUserRegister.Status.MessageResults.TryGetValue("FirstName", out messageResult))
                    {
                        valmsg_text_first_name.InnerHtml = messageResult.Message;
                    }

                    #endregion FirstName

                    #region LastName

                    if (responseUserRegister.Status.MessageResults.TryGetValue("LastName", out messageResult))
                    {
                        valmsg_text_last_name.InnerHtml = messageResult.Message;
                    }

                    #endregion LastName

                    #region EmailAddress

                    if (responseUserRegister.Status.MessageResults.TryGetValue("EmailAddress", out messageResult))
                    {
                        valmsg_text_email_address.InnerHtml = messageResult.Message;
                    }

                    #endregion EmailAddress

                    #region Password

                    if (responseUserRegister.Status.MessageResults.TryGetValue("Password", out messageResult))
                    {
                        valmsg_text_password.InnerHtml = messageResult.Message;
                    }

                    #endregion Password

                    #region ReenterPassword

                    if (responseUserRegister.Status.MessageResults.TryGetValue("ReenterPassword", out messageResult))
                    {
                        valmsg_text_reenter_password.InnerHtml = messageResult.Message;
                    }

                    #endregion ReenterPassword

                    #region Role

                    // The service reports role problems under the key Role, while the request
                    // property is RoleId.
                    if (responseUserRegister.Status.MessageResults.TryGetValue("Role", out messageResult))
                    {
                        valmsg_list_user_roles.InnerHtml = messageResult.Message;
                    }

                    #endregion Role

                    #region OrganizationName

                    if (responseUserRegister.Status.MessageResults.TryGetValue("OrganizationName", out messageResult))
                    {
                        valmsg_text_organization_name.InnerHtml = messageResult.Message;
                    }

                    #endregion OrganizationName

                    #region NationalProviderID

                    // The key NationalProviderID fills valmsg_text_npi, the message beside
                    // text_npi.
                    if (responseUserRegister.Status.MessageResults.TryGetValue("NationalProviderID", out messageResult))
                    {
                        valmsg_text_npi.InnerHtml = messageResult.Message;
                    }

                    #endregion NationalProviderID

                    #region AgreeTOS

                    if (responseUserRegister.Status.MessageResults.TryGetValue("AgreeTOS", out messageResult))
                    {
                        valmsg_check_terms_of_service.InnerHtml = messageResult.Message;
                    }

                    #endregion AgreeTOS
                }
                else
                {
                    // Success hides the form and shows the success panel with the encoded address
                    // the request was sent with.
                    page_initial_content.Visible = false;
                    page_success_content.Visible = true;
                    label_emailaddress_success.InnerHtml = HttpUtility.HtmlEncode(requestUserRegister.EmailAddress);
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one from the role conversion, goes to the shared UI
                // error handler, and the controls keep the state set so far.
                ErrorHandler.Instance.UIHandleError(exception);
            }
        }

        #endregion ButtonRegister_OnClick

        #endregion Event

        #endregion Methods
    }

    #endregion register
}
