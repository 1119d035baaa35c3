/*
 * Gives every derived page a session and sign-in gate that runs during page initialization: it
 * tells the browser to reload the sign-in page once the session times out, and in live mode sends
 * users with a stale or missing sign-in there at once.
 */
using System;
using System.Web;
using System.Web.Security;
using ValtaTo.Utilities;

namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// BaseAppPage class
    /// </summary>
    public class BaseAppPage : System.Web.UI.Page
    {        
        protected override void OnInit(EventArgs e)
        {            
            base.OnInit(e);
            if (this.Context.Session != null)
            {
                string redirectURL = string.Format
                (
                    "{0}/account/signin.aspx?ref=session_expired",
                    Helper.GetFullyQualifiedApplicationPath()
                );
                // Session.Timeout is in minutes, so a 20-minute timeout gives 20*60+5 = 1205
                // seconds before the browser reloads to sign-in with ref=session_expired.
                HttpContext.Current.Response.AppendHeader
                (
                    "Refresh",
                    Convert.ToString(Context.Session.Timeout * 60 + 5) + 
                    "; URL=" + redirectURL
                );

                // Only the exact setting value "live" enables these checks; otherwise any request
                // with a session passes.
                if (Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationStatus) == "live")
                {
                    // check for new browser session
                    if (Session.IsNewSession && !string.IsNullOrEmpty(Helper.GetCookie("ValtaTo_SessionKey")))
                    {
                        // if it is a new session but the cookie is still intact, sign out and redirect
                        FormsAuthentication.SignOut();
                        // Passing true ends the response, so the page's later processing does not
                        // run.
                        Response.Redirect("~/account/signin.aspx?ref=new_session", true);
                    }
                    else
                    {
                        // second check for an authenticated user
                        if (!User.Identity.IsAuthenticated)
                        {
                            Response.Redirect("~/account/signin.aspx?ref=auth_failed", true);
                        }
                    }
                }
            }
            else
            {
                // Reached when no session state is available for the request.
                Response.Redirect("~/account/signin.aspx?ref=no_session", true);
            }
        }
    }
}
