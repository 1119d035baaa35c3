namespace ValtaTo.PresentationLayer
{
    public partial class page_not_found
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_contact;
    }
}
