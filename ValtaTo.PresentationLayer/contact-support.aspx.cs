/*
 * Handles the Contact Support form. Each submit resets the page to its form view, sends the
 * trimmed fields to the service in one ContactSupport request, and then either shows the service's
 * per-field messages or swaps the form for the success panel. The page does no checks of its own;
 * errors come back from the service keyed by field name and are mapped to the labels beside each
 * text box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;
using ValtaTo.ServiceLayer;
using System.Web.UI.HtmlControls;


namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// Code behind for the Contact Support page.
    /// </summary>
    public partial class contact_support : BasePage
    {
        #region Protected Methods

        /// <summary>
        /// Page Load Event.
        /// </summary>
        /// <param name="sender">Reference to the object sender.</param>
        /// <param name="e">EventArgs object that contains no event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Button Submit Event.
        /// </summary>
        /// <param name="sender">Reference to the object sender.</param>
        /// <param name="e">EventArgs object that contains no event data.</param>
        protected void ButtonSubmit_OnClick(object sender, EventArgs e)
        {
            try
            {
                // The form panel and the hidden status are restored on every submit, so each
                // attempt starts from the form view.
                page_initial_content.Visible = true;
                page_success_content.Visible = false;

                this.StatusMessage.Visible = false;

                // Clearing every field message first keeps errors from an earlier attempt from
                // lingering on fields that are now valid.
                this.ValidationMsg_TextBoxFullName.Text = "";
                this.ValidationMsg_TextBoxEmailAddress.Text = "";
                this.ValidationMsg_TextBoxPhoneNumber.Text = "";
                this.ValidationMsg_TextBoxOrganization.Text = "";
                this.ValidationMsg_TextBoxMessage.Text = "";

                Request_ContactSupport request = new Request_ContactSupport();
                request.FullName = this.TextBoxFullName.Text.Trim();
                // The email is trimmed and lowercased, so mixed-case input is sent in lower case.
                request.EmailAddress = this.TextBoxEmailAddress.Text.Trim().ToLower();
                request.PhoneNumber = this.TextBoxPhoneNumber.Text.Trim();
                request.Organization = this.TextBoxOrganization.Text.Trim();
                request.Message = this.TextBoxMessage.Text.Trim();

                ServiceClient client = new ServiceClient();
                Response_ContactSupport response = client.ContactSupport(request);
                // Only Failure shows errors; any other status is treated as success and shows the
                // success panel.
                if (response.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    this.StatusMessage.Visible = true;
                    this.StatusMessage.Text = "Sorry, operation failed. Please correct the errors below and try again.";

                    MessageResult messageResult;
                    // Each key found in MessageResults fills the label beside its text box; a
                    // field with no entry keeps the empty message set above.
                    if (response.Status.MessageResults.TryGetValue("FullName", out messageResult))
                    {
                        ValidationMsg_TextBoxFullName.Text = messageResult.Message;
                    }
                    if (response.Status.MessageResults.TryGetValue("EmailAddress", out messageResult))
                    {
                        ValidationMsg_TextBoxEmailAddress.Text = messageResult.Message;
                    }
                    if (response.Status.MessageResults.TryGetValue("PhoneNumber", out messageResult))
                    {
                        ValidationMsg_TextBoxPhoneNumber.Text = messageResult.Message;
                    }
                    if (response.Status.MessageResults.TryGetValue("Organization", out messageResult))
                    {
                        ValidationMsg_TextBoxOrganization.Text = messageResult.Message;
                    }
                    // The service reports the message field under "SupportMessage" rather than
                    // "Message", so this key must match the service's name.
                    if (response.Status.MessageResults.TryGetValue("SupportMessage", out messageResult))
                    {
                        ValidationMsg_TextBoxMessage.Text = messageResult.Message;
                    }
                }
                else
                {
                    page_initial_content.Visible = false;
                    page_success_content.Visible = true;
                }
            }
            catch (System.Exception exception)
            {
                // Any exception, including one from the service call, goes to the shared error
                // handler; the panels then keep the form-view settings made at the top.
                ErrorHandler.Instance.UIHandleError(exception);
            }
        }


        #endregion
        
    }
}
