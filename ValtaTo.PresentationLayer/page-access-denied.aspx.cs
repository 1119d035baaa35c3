/*
 * Code-behind for the page that denied users are redirected to. It inherits BaseAppPage and adds
 * no logic, so the markup does everything.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;

namespace ValtaTo.PresentationLayer
{
    #region page_access_denied

    public partial class page_access_denied : BaseAppPage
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

    #endregion page_access_denied
}
