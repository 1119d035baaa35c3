namespace ValtaTo.PresentationLayer
{
    public partial class Site
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead head_site_master;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder site_master_title_container;

        protected global::System.Web.UI.HtmlControls.HtmlLink link_icon;

        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_reset;

        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_global;

        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_valtato;

        protected global::System.Web.UI.HtmlControls.HtmlLink link_ss_jqueryui_redmond;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder site_master_metadata_container;

        protected global::System.Web.UI.HtmlControls.HtmlForm form_site_master;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_home_logo;

        protected global::System.Web.UI.HtmlControls.HtmlImage img_home_logo;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder site_master_header_menu_container;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_home_header;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_register;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_signin;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder site_master_main_container;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder site_master_footer_container;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_home_footer;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_about;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_tos;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_contact;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidden_google_analytics;
    }
}
