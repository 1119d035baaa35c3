/*
 * Code-behind for the page a registration link opens. On every load, postbacks included, it reads
 * the id from the query string, asks the service to confirm it, and shows either a failure message
 * or the success panel. It first resets visibility, so each request starts from the initial
 * content with the message hidden. Any exception goes to the shared UI error handler and does not
 * escape the page.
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
    #region confirm_registration

    public partial class confirm_registration : BasePage
    {
        #region Methods

        #region Event

        #region Page_Load

        /// <summary>
        /// The link in the confirmation email: confirms the registration its id belongs to.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                page_initial_content.Visible = true;
                page_success_content.Visible = false;
                status_message.Visible = false;

                Request_UserConfirmRegistration requestUserConfirmRegistration = new Request_UserConfirmRegistration();
                // The id is passed on exactly as read, and a missing or bad one is left to the
                // service to judge. Only a Failure status leads to the message below.
                requestUserConfirmRegistration.ConfirmGuid = Helper.GetRequestFieldValue("id", Helper.RequestMethodType.QueryString);

                ServiceClient serviceClient = new ServiceClient();
                Response_UserConfirmRegistration responseUserConfirmRegistration = serviceClient.ConfirmRegistration(requestUserConfirmRegistration);
                if (responseUserConfirmRegistration.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    status_message.Visible = true;
                    // The resend link is built from the ApplicationFullURL setting followed by a
                    // slash, so a trailing slash in that setting would put a double slash in the
                    // link.
                    status_message.InnerHtml = string.Format("Sorry, confirming the registration failed: the link is not valid or has been used already. You can <a href='{0}/account/send-confirm-registration.aspx'>request us</a> to send another confirm registration email.",
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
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

        #endregion Page_Load

        #endregion Event

        #endregion Methods
    }

    #endregion confirm_registration
}
