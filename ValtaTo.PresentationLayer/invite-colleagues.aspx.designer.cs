namespace ValtaTo.PresentationLayer
{
    public partial class invite_colleagues
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl page_initial_content;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl inviteesListData;

        protected global::System.Web.UI.WebControls.Panel Panel_SendInvites;
    }
}
