using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;
using ValtaTo.ServiceLayer;
using System.Runtime.Serialization.Json;

namespace ValtaTo.PresentationLayer
{
    public partial class BasePage : System.Web.UI.Page
    {
        #region Protected Methods

        /// <summary>
        /// The OnLoad method is called when the page object is created
        /// using the parameters of an HTTP request.  
        /// </summary>
        /// <param name="e">EventArgs object that contains no event data.
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            // Derived pages call no extra setup here, so all page-load behavior comes from the
            // base Page and each page's own handlers.
            base.OnLoad(e);
	    }

        #endregion
    }
}
