namespace ValtaTo.PresentationLayer
{
    public partial class admin_tasks
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_manage_users;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_manage_role_dashboards;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_manage_listeners;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_manage_audit;
    }
}
