namespace ValtaTo.PresentationLayer
{
    public partial class register
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_signin_1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_confirm_register_1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl status_message;
        protected global::System.Web.UI.HtmlControls.HtmlInputText text_first_name;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_first_name;
        protected global::System.Web.UI.HtmlControls.HtmlInputText text_last_name;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_last_name;
        protected global::System.Web.UI.HtmlControls.HtmlInputText text_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_email_address;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword text_password;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_password;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword text_reenter_password;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_reenter_password;
        protected global::System.Web.UI.HtmlControls.HtmlSelect list_user_roles;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_list_user_roles;
        protected global::System.Web.UI.HtmlControls.HtmlInputText text_organization_name;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_organization_name;
        protected global::System.Web.UI.HtmlControls.HtmlInputText text_npi;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_text_npi;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_tos;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox check_terms_of_service;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl label_terms_of_service;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl valmsg_check_terms_of_service;
        protected global::System.Web.UI.HtmlControls.HtmlInputSubmit button_register;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_success_content;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_signin_2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl label_emailaddress_success;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link_confirm_register_2;
    }
}
