/*
 * Code-behind for the sign-in form. The button handler sends the normalised email address and the
 * password to the service. On success it issues the forms-authentication cookie and sends the
 * browser to the configured default page. On any other status it shows a generic message that does
 * not say which of the two was wrong, and exceptions go to the shared UI error handler.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;

namespace ValtaTo.PresentationLayer
{
    #region signin

    public partial class signin : BasePage
    {
        #region Methods

        #region Event

        #region ButtonSignIn_OnClick

        protected void ButtonSignIn_OnClick(object sender, EventArgs e)
        {
            try
            {
                status_message.Visible = false;

                Request_UserSignIn requestUserSignIn = new Request_UserSignIn();
                requestUserSignIn.EmailAddress = text_email_address.Value.Trim().ToLower();
                requestUserSignIn.Password     = text_password.Value;

                ServiceClient serviceClient = new ServiceClient();
                Response_UserSignIn responseUserSignIn = serviceClient.UserSignIn(requestUserSignIn);
                // Unlike the other pages, this tests for Success, so any status other than Success
                // counts as failure. The cookie set below is not persistent and is named by the
                // normalised address.
                if (responseUserSignIn.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    // On to the app: the forms defaultUrl of Web.config.
                    FormsAuthentication.SetAuthCookie(requestUserSignIn.EmailAddress, false);
                    // Passing false lets the request finish normally instead of ending it at once
                    // with Response.End.
                    Response.Redirect(FormsAuthentication.DefaultUrl, false);
                }
                else
                {
                    status_message.Visible = true;
                    status_message.InnerHtml = "Sorry, sign in failed. Please check your email address and password and try again.";
                }
            }
            catch (Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
            }
        }

        #endregion ButtonSignIn_OnClick

        #endregion Event

        #endregion Methods
    }

    #endregion signin
}
