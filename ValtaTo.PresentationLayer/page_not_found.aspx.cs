/*
 * Code-behind for the not-found page; its empty Page_Load adds nothing to BasePage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValtaTo.PresentationLayer
{
    public partial class page_not_found : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
