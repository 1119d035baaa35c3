/*
 * Builds the shared header and footer for pages that use this master. On every request it creates
 * a ServiceClient, asserts the signed-in context, and shows an inbox count to Root, Admin and
 * PowerUser users. On the first load only, it fills the user's name, email and role, shows the
 * admin tasks entry when the user may use the admin task grid, builds footer links from the main
 * website URL setting, and writes the analytics flag and a role and application summary into the
 * page. The sign-out handler ends the session with the service and with forms authentication, then
 * redirects to the sign-in page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;
using ValtaTo.ServiceLayer;


namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// Code behind for the application master page.
    /// </summary>
    public partial class App : System.Web.UI.MasterPage
    {
        #region Protected Methods

        /// <summary>
        /// Page Load Event.
        /// </summary>
        /// <param name="sender">Reference to the object sender.</param>
        /// <param name="e">EventArgs object that contains no event data.</param>
		protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception from the service calls or control updates is caught below and passed
            // to ErrorHandler.Instance.UIHandleError instead of leaving this method.
            try
            {
                ServiceClient client = new ServiceClient();

                // The status is kept in success and checked only later, when the user labels are
                // filled; the user type below is read whether or not the assertion succeeded.
                MessageStatus.StatusType contextStatus = client.AssertContext();
                Boolean success = (contextStatus == MessageStatus.StatusType.Success);

                Helper.UserType userType = client.SignedInUserContext.SignedInUserType;

                userType = client.SignedInUserContext.SignedInUserType;

                // Only these three types get the inbox entry made visible; for Basic and any other
                // type the entry keeps its markup visibility.
                if (userType == Helper.UserType.Root ||
                    userType == Helper.UserType.Admin ||
                    userType == Helper.UserType.PowerUser)
                {
                    this.option_notifications.Visible = true;
                    this.option_notifications_divider.Visible = true;

                    // The count is fetched on postbacks as well as first loads, so the inbox label
                    // is refreshed on every request.
                    Request_GetNewNotificationCount request = new Request_GetNewNotificationCount();
                    Response_GetNewNotificationCount response = client.GetNewNotificationCount(request);
                    if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                        int new_notification_count = response.NotificationCount;

                        if (new_notification_count > 0)
                        {
                            // The displayed count is capped: 7 gives "Inbox (7)" with the number
                            // inside the notification-count span, while 73 gives "50+".
                            this.link_notifications.InnerHtml = "Inbox (<span class='notification-count'>" + ((new_notification_count > 50) ? "50+" : new_notification_count.ToString()) + "</span>)";
                        }
                        else
                        {
                            // Zero, or a negative count, shows plain "Inbox (0)" without the
                            // highlighted span.
                            this.link_notifications.InnerHtml = "Inbox (0)";
                        }
                    }
                    else
                    {
                        // Take no action, ideally, should not get an error in a call to GetNewNotificationCount.
                        this.link_notifications.InnerHtml = "Inbox (0)";
                    }
                }

                // Everything in this block runs only on the first request for a page, not on
                // postbacks.
                if (!this.Page.IsPostBack)
                {
			        // Puts the fully qualified application path into a hidden input in the
			        // rendered page.
			        this.hidden_url_path.Value = Helper.GetFullyQualifiedApplicationPath();

                    // Placeholders are set first, so the labels show "(unknown)" when the context
                    // assertion failed or the role lookup does not succeed.
                    this.label_user_full_name.InnerHtml = "(unknown)";
                    this.label_user_email_address.InnerHtml = "(unknown)";
                    this.label_user_role_name.InnerHtml = "(unknown)";

                    if (success)
                    {
                        // InnerText is used for these user values so they are HTML-encoded rather
                        // than rendered as markup.
                        this.label_user_full_name.InnerText = client.SignedInUserContext.userObject.FirstName + " " + client.SignedInUserContext.userObject.LastName;
                        this.label_user_email_address.InnerText = client.SignedInUserContext.userObject.EmailAddress;

                        // Fill in the Role information.
                        Request_GetRoleInfo request_get_role_info = new Request_GetRoleInfo();
                        request_get_role_info.RoleId = client.SignedInUserContext.userObject.RoleId;
                        // The role name is read from the "Name" field of the returned dataset; if
                        // the lookup fails, the label keeps "(unknown)".
                        Response_GetRoleInfo response_get_role_info = client.GetRoleInfo(request_get_role_info);
                        if (response_get_role_info.Status.OperationStatus == MessageStatus.StatusType.Success)
                        {
                            this.label_user_role_name.InnerText = Helper.GetDataSetFieldValue(response_get_role_info.Role, "Name");
                        }
                    }

                    // Based on a role, the administrator task controls can be made visible.
                    Boolean is_operation_allowed = false;

                    // This check runs even when the context assertion failed, using whatever
                    // context the client holds.
                    is_operation_allowed = UserOperations.IsOperationAllowed(client.SignedInUserContext, Helper.HLOperation.AdminTaskGrid);
                    if (is_operation_allowed)
                    {
                        this.option_admin_tasks.Visible = true;
                        this.option_admin_tasks_divider.Visible = true;
                    }

                    // Footer related settings.
                    this.link_home_footer.HRef = String.Format("{0}?ref=footer", Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                    // Each footer link appends a path and ref=footer to the MainWebsiteFullURL
                    // setting, so a setting value X yields "X/pages/about-us.aspx?ref=footer"; a
                    // trailing slash in the setting would produce a double slash.
                    this.link_about.HRef = String.Format("{0}/pages/about-us.aspx?ref=footer", Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                    this.link_tos.HRef = String.Format("{0}/pages/terms-of-service.aspx?ref=footer", Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));
                    this.link_contact.HRef = String.Format("{0}/pages/contact-us.aspx?ref=footer", Helper.GetConfigurationAppSetting(Helper.AppSetting.MainWebsiteFullURL));

                    // Now retrieve GoogleAnalytics setting.
                    Request_GetAppSetting request_get_app_setting = new Request_GetAppSetting();
                    request_get_app_setting.Name = "GoogleAnalytics";
                    Response_GetAppSetting response_get_app_setting = client.GetAppSetting(request_get_app_setting);
                    if (response_get_app_setting.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                        // The comparison ignores case, so "Yes" and "YES" also give "yes"; any
                        // other value gives "no", and if the call fails the hidden field keeps its
                        // markup value.
                        this.hidden_google_analytics.Value = (response_get_app_setting.Value.ToLower() == "yes") ? "yes" : "no";
                    }

                    // Fill the div_hidden_info control content.
                    String application_name = String.Empty;

                    Request_GetAppSetting request_get_application_name = new Request_GetAppSetting();
                    request_get_application_name.Name = "ApplicationName";
                    Response_GetAppSetting response_get_application_name = client.GetAppSetting(request_get_application_name);
                    if (response_get_application_name.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                       // A non-empty name becomes "on Name", e.g. "Portal" becomes "on Portal"; a
                       // blank or whitespace-only value leaves application_name empty.
                       application_name = response_get_application_name.Value.Trim();
                       if (!String.IsNullOrEmpty(application_name))
                       {
                           application_name = string.Format("on {0}", application_name);
                       }
                    }
                    
                    String role_name = String.Empty;
                    
                    // Maps the user type to a display label; any type outside the four listed
                    // becomes "Unknown".
                    switch (client.SignedInUserContext.SignedInUserType)
                    {
                        case Helper.UserType.Root:
                            role_name = "Root";
                            break;

                        case Helper.UserType.Admin:
                            role_name = "Administrator";
                            break;

                        case Helper.UserType.PowerUser:
                            role_name = "Power User";
                            break;

                        case Helper.UserType.Basic:
                            role_name = "Standard User";
                            break;

                        default:
                            role_name = "Unknown";
                            break;
                    }
                    
                    // An Admin user with application name "Portal" gets "Administrator on Portal";
                    // with no application name the text is "Administrator " with a trailing space.
                    this.div_hidden_info.InnerHtml = string.Format("{0} {1}", role_name, application_name);
                }
            }
            catch (System.Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
            }
	    }

        /// <summary>
        /// Sign Out link Event: ends the user's session and goes back to the sign-in page.
        /// </summary>
        /// <param name="sender">Reference to the object sender.</param>
        /// <param name="e">EventArgs object that contains no event data.</param>
        protected void LinkSignOut_OnClick(object sender, EventArgs e)
        {
            try
            {
                ServiceClient client = new ServiceClient();
                // The service is told to end the user's session before the forms authentication
                // ticket is removed.
                client.UserSignOut(new Request_UserSignOut());
                // Removes the forms authentication ticket, so later requests are no longer
                // authenticated.
                FormsAuthentication.SignOut();
            }
            catch (System.Exception exception)
            {
                ErrorHandler.Instance.UIHandleError(exception);
            }
            // The redirect sits outside the try block, so it happens even when sign-out throws;
            // passing true ends the response here.
            Response.Redirect("~/account/signin.aspx", true);
        }

        #endregion
    }
}
