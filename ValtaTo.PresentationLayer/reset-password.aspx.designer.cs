namespace ValtaTo.PresentationLayer
{
    public partial class reset_password
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_signin_1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl status_message;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl panel_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlInputText text_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlInputSubmit button_send_reset_password;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl panel_new_password;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword text_password;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_password;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword text_reenter_password;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_reenter_password;
        protected global::System.Web.UI.HtmlControls.HtmlInputSubmit button_set_new_password;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_send_success_content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl label_emailaddress_success;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_success_content;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_signin_2;
    }
}
