/*
 * On a first request only, points the logo, header and footer links at the main website URL from
 * configuration, each tagged with a ref query value naming where the link sits. It then asks the
 * service layer for the "GoogleAnalytics" app setting and writes "yes" or "no" into a hidden input
 * for the page. Any failure is passed to the shared error handler, and analytics then stays off.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using ValtaTo.Utilities;
using ValtaTo.ServiceLayer;
using ValtaTo.DataTransferObjects;

namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// The main master page for All web site pages
    /// </summary>
    public partial class Site : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Handles the page load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only on the first load
            if (!Page.IsPostBack)
            {
                // Set the page here
                this.link_home_logo.HRef = string.Format("{0}?ref=logo", ValtaTo.Utilities.Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                this.link_home_header.HRef = string.Format("{0}?ref=header", ValtaTo.Utilities.Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                this.link_home_footer.HRef = string.Format("{0}?ref=footer", ValtaTo.Utilities.Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                this.link_about.HRef = string.Format("{0}/pages/about-us.aspx?ref=footer", ValtaTo.Utilities.Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                this.link_tos.HRef = string.Format("{0}/pages/terms-of-service.aspx?ref=footer", ValtaTo.Utilities.Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                this.link_contact.HRef = string.Format("{0}/pages/contact-us.aspx?ref=footer", ValtaTo.Utilities.Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));

                // The hidden value is set to "no" before the service call, so an exception or a
                // non-success status leaves analytics off.
                try
                {
                    // Analytics off by default
                    this.hidden_google_analytics.Value = "no";

                    // Get from the system
                    ServiceClient serviceClient = new ServiceClient();
                    Request_GetAppSetting requestGetAppSetting = new Request_GetAppSetting();

                    // Get this setting
                    requestGetAppSetting.Name = "GoogleAnalytics";
                    // The value is compared after ToLower, so "YES" or "Yes" also turn analytics
                    // on; any other value gives "no", and a null Value throws inside the try and
                    // leaves "no".
                    Response_GetAppSetting responseGetAppSetting = serviceClient.GetAppSetting(requestGetAppSetting);

                    // Check if successful
                    if (responseGetAppSetting.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                        // See the response
                        this.hidden_google_analytics.Value = responseGetAppSetting.Value.ToLower() == "yes" ? "yes" : "no";
                    }
                }
                catch (Exception ex)
                {
                    // The error is handled here instead of propagating, so the master page still
                    // renders, with analytics off.
                    ErrorHandler.Instance.UIHandleError(ex);
                }
            }
        }
    }
}
