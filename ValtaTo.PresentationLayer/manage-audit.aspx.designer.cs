namespace ValtaTo.PresentationLayer
{
    public partial class manage_audit
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_backto_admin_tasks;
        protected global::System.Web.UI.HtmlControls.HtmlSelect filter_user_list;
    }
}
