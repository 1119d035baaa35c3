namespace ValtaTo.PresentationLayer
{
    public partial class signin
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl status_message;
        protected global::System.Web.UI.HtmlControls.HtmlInputText text_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword text_password;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_reset_password;
        protected global::System.Web.UI.HtmlControls.HtmlInputSubmit button_signin;
    }
}
