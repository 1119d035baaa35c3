using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;

namespace ValtaTo.Tests
{
    /// <summary>
    /// Signs a seeded user in as the site does and lets later ServiceClients find that user: each
    /// call runs in a fake web request (HttpContext.Current), and the request after the sign-in
    /// carries the ValtaTo_AuthKey cookie the sign-in wrote, as a browser would.
    /// Usage: <c>ServiceClient client = SignedIn.As(SignedIn.Root);</c>
    /// </summary>
    public static class SignedIn
    {
        /// <summary>The password of every seeded user (db/03_seed.sql).</summary>
        public const string Password = "ValtaTo1!";
        /// <summary>Seeded users: Root (all rights, user 1) and Basic (user 2), both in group 1.</summary>
        public const string Root = "root@valtato.local";
        public const string Basic = "basic@valtato.local";

        /// <summary>
        /// Once a web request exists, Mono's System.Web reads settings as a hosted site does: give
        /// it the site's paths, and keep this test's App.config as the source of the appSettings
        /// and connection strings.
        /// </summary>
        static SignedIn()
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1:8080/", ""), new HttpResponse(new StringWriter()));
            HttpContext.Current = null;
            Type clientConfigSystem = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Activator.CreateInstance(clientConfigSystem, true));
        }

        /// <summary>
        /// Signs the user in and returns a new ServiceClient made in the next request, which
        /// carries the auth key cookie, so it has found the user.
        /// </summary>
        public static ServiceClient As(string emailAddress, string password = Password)
        {
            NewRequest(SignIn(emailAddress, password));
            return new ServiceClient();
        }

        /// <summary>
        /// Signs in from a new request with no cookie; returns the auth key the response sets
        /// ("" when the sign-in fails).
        /// </summary>
        public static string SignIn(string emailAddress, string password)
        {
            NewRequest(null);
            Request_UserSignIn request = new Request_UserSignIn();
            request.EmailAddress = emailAddress;
            request.Password = password;
            new ServiceClient().UserSignIn(request);
            HttpCookie cookie = HttpContext.Current.Response.Cookies.Get("ValtaTo_AuthKey");
            return cookie == null ? "" : cookie.Value ?? "";
        }

        /// <summary>
        /// Makes a new current web request, carrying the auth key cookie unless it is null.
        /// </summary>
        public static void NewRequest(string authKey)
        {
            HttpRequest request = new HttpRequest("", "http://127.0.0.1:8080/app/home.aspx", "");
            if (authKey != null)
            {
                request.Cookies.Add(new HttpCookie("ValtaTo_AuthKey", authKey));
            }
            HttpContext.Current = new HttpContext(request, new HttpResponse(new StringWriter()));
        }
    }
}
