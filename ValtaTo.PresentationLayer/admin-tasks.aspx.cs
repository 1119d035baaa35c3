using System;
using System.Web.UI.HtmlControls;

using ValtaTo.Utilities;
using ValtaTo.ServiceLayer;
using ValtaTo.DataTransferObjects;

namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// Class for Admin.Tasks presentation
    /// </summary>
    public partial class admin_tasks : BaseAppPage
    {
        /// <summary>
        /// Page Load Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with true ends the request by throwing, which the catch below lets
            // pass, so a redirect is not handled as an error.
            try
            {
                // Build request
                ServiceClient serviceClient = new ServiceClient();

                // Check if operation can be performed
                bool allowed = false;

                // Check if the user is allowed to perform this operation.
                allowed = UserOperations.IsOperationAllowed(serviceClient.SignedInUserContext, Helper.HLOperation.manage_admin_dashboard);
                // Users without the manage_admin_dashboard permission are sent to the
                // access-denied page before any admin content is served.
                if (!allowed)
                {
                    // Not allowed
                    Response.Redirect("~/app/page-access-denied.aspx", true);
                }
            }
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
            {
                // Handle the error in the app
                ErrorHandler.Instance.UIHandleError(ex);
            }
        }
    }
}
