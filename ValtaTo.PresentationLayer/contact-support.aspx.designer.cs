namespace ValtaTo.PresentationLayer
{
    public partial class contact_support
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;
        protected global::System.Web.UI.WebControls.Label StatusMessage;
        protected global::System.Web.UI.WebControls.Label LabelFullName;
        protected global::System.Web.UI.WebControls.TextBox TextBoxFullName;
        protected global::System.Web.UI.WebControls.Label ValidationMsg_TextBoxFullName;
        protected global::System.Web.UI.WebControls.Label LabelEmailAddress;
        protected global::System.Web.UI.WebControls.TextBox TextBoxEmailAddress;
        protected global::System.Web.UI.WebControls.Label ValidationMsg_TextBoxEmailAddress;
        protected global::System.Web.UI.WebControls.Label LabelPhoneNumber;
        protected global::System.Web.UI.WebControls.TextBox TextBoxPhoneNumber;
        protected global::System.Web.UI.WebControls.Label ValidationMsg_TextBoxPhoneNumber;
        protected global::System.Web.UI.WebControls.Label LabelOrganization;
        protected global::System.Web.UI.WebControls.TextBox TextBoxOrganization;
        protected global::System.Web.UI.WebControls.Label ValidationMsg_TextBoxOrganization;
        protected global::System.Web.UI.WebControls.Label LabelMessage;
        protected global::System.Web.UI.WebControls.TextBox TextBoxMessage;
        protected global::System.Web.UI.WebControls.Label ValidationMsg_TextBoxMessage;
        protected global::System.Web.UI.HtmlControls.HtmlButton buttonSubmit;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_success_content;
    }
}
