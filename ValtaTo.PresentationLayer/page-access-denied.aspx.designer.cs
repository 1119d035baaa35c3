namespace ValtaTo.PresentationLayer
{
    public partial class page_access_denied
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_support;
    }
}
