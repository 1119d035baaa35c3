namespace ValtaTo.PresentationLayer
{
    public partial class confirm_registration
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl status_message;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_success_content;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_signin;
    }
}
