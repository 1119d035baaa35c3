namespace ValtaTo.PresentationLayer
{
    public partial class App
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead head_app_master;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder app_master_title_container;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_icon;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_hl_reset;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_hl_global;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_hl_internal;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_hl_workspace;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_hl_visualunit;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_hl_admin;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_hl_ie7;
        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_jqueryui_redmond;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder app_master_metadata_container;
        protected global::System.Web.UI.HtmlControls.HtmlForm form_app_master;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_home_hl_logo;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder app_master_header_menu_container;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_home_workspaces;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl option_notifications;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_notifications;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl option_notifications_divider;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl option_admin_tasks;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_admin_tasks;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl option_admin_tasks_divider;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_invite;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_settings;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_signout;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl label_user_full_name;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl label_user_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl label_user_role_name;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_url_path;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder app_master_main_container;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder app_master_footer_container;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_home_footer;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_about;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_tos;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_contact;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_hidden_info;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_google_analytics;
    }
}
