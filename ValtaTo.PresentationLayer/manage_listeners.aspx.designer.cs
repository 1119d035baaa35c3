namespace ValtaTo.PresentationLayer
{
    public partial class manage_listeners
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_backto_admin_tasks;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_refresh;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl listeners_count;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl listeners_data;
    }
}
