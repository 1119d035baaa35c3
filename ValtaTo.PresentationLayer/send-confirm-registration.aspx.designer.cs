namespace ValtaTo.PresentationLayer
{
    public partial class send_confirm_registration
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_send_confirm_registration_content;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_register;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl status_message;
        protected global::System.Web.UI.HtmlControls.HtmlInputText text_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlInputSubmit button_send_confirm_registration;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_send_confirm_registration_success_content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl label_emailaddress_success;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_confirm_email;
    }
}
