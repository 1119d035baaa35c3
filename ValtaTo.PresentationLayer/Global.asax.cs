/*
 * Hooks the ASP.NET application and session lifecycle, but only two handlers do anything.
 * Session_Start stores a value in each new session. Application_Error passes any unhandled
 * exception through an Enterprise Library exception policy, then transfers to the error page with
 * the resulting message in its query string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using ValtaTo.Utilities;

namespace ValtaTo.PresentationLayer
{
    #region Global

    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {

        }

        protected void Session_Start(object sender, EventArgs e)
        {
            // Storing any value gives the session content, so ASP.NET keeps it instead of treating
            // the session as empty on each request.
            Session["valtato_dummy"] = 1;
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {

        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {
            try
            {
                Exception exception = Server.GetLastError();
                // Page failures arrive wrapped in HttpUnhandledException, so the inner exception
                // is the one the page actually raised.
                if (exception is HttpUnhandledException)
                {
                    exception = exception.InnerException;
                }

                Exception exceptionToThrow;
                // The policy may supply a replacement in exceptionToThrow. When it leaves it null,
                // the original exception's message is used instead.
                ExceptionPolicy.HandleException(exception,
                    ValtaTo.Utilities.ErrorHandler.Policy.From_Global_asax.ToString(),
                    out exceptionToThrow);

                // Escaping keeps characters such as & or spaces inside one query-string value.
                // Passing false drops the failed request's form and query data.
                Server.Transfer(string.Format("page-error.aspx?message={0}",
                    Uri.EscapeDataString((exceptionToThrow ?? exception).Message)),
                    false);
            }
            catch
            {
            }
        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }
    }

    #endregion Global
}
