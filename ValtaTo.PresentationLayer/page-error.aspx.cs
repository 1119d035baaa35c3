/*
 * Code-behind for the error page that Application_Error transfers to. It inherits BasePage and has
 * an empty Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValtaTo.PresentationLayer
{
    #region page_error

    public partial class page_error : BasePage
    {
        #region Methods

        #region Event

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion Page_Load

        #endregion Event

        #endregion Methods
    }

    #endregion page_error
}
