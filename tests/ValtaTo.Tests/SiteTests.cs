/*
 * Starts the site once for the whole "Site" collection through a shell script and seeds dashboards
 * and a visual unit for the two seeded users. Browser is a small HTTP client with its own cookie
 * jar. It performs ASP.NET post-backs by copying a page's hidden fields and control names, and it
 * reads JSON page-method and webservices.asmx answers as XML. The tests drive the account pages,
 * the admin pages and the dashboard web methods through it. They check the result in the returned
 * HTML, the final URL after redirects, the status codes in the JSON, and the e-mails the Mailbox
 * helper reads. Because xUnit never runs tests of one collection in parallel, tests that share the
 * site and the seeded users do not interleave.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// Starts the site once through scripts/start.sh (nginx and mono-fastcgi-server4 on
    /// 127.0.0.1:8080) for the test classes of the collection "Site", and gives Root a dashboard
    /// holding one visual unit and Basic two dashboards.
    /// </summary>
    public class SiteFixture
    {
        /// <summary>
        /// DashBoardId is Root's dashboard holding the single visual unit VisualUnitId.
        /// BasicDashBoardIds holds the two dashboards made for Basic.
        /// </summary>
        public readonly int DashBoardId, VisualUnitId;
        public readonly int[] BasicDashBoardIds;

        public SiteFixture()
        {
            // Walks up from the build output until a directory holds scripts/start.sh. If no
            // ancestor has it, GetDirectoryName ends at null and Path.Combine throws.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "scripts/start.sh"))) root = Path.GetDirectoryName(root);
            // The script runs in the repository root, and the fixture waits for it to finish. A
            // non-zero exit code fails the fixture, and with it every test in the collection.
            Process start = Process.Start(new ProcessStartInfo("bash", "scripts/start.sh") { WorkingDirectory = root, UseShellExecute = false });
            start.WaitForExit();
            Assert.Equal(0, start.ExitCode);

            ServiceClient client = SignedIn.As(SignedIn.Root);
            DashBoardId = client.AddNewDashBoard(new Request_AddNewDashBoard { DashBoardName = "Site " + Guid.NewGuid().ToString("N"), DashBoardDescription = "" }).DashBoardId;
            // A visual unit is first created as a temporary one and then fetched. It gets a unique
            // name and is saved as a new unit placed on Root's dashboard.
            int tempId = client.CreateVisualUnit(new Request_CreateVisualUnit()).TempVisualUnitId;
            DTO_VisualUnit visualUnit = client.GetVisualUnit(new Request_GetVisualUnit { VisualUnitId = tempId }).VisualUnit;
            visualUnit.Name = "Site " + Guid.NewGuid().ToString("N");
            VisualUnitId = client.SaveAsNewVisualUnit(new Request_SaveAsNewVisualUnit { VisualUnit = visualUnit, DashBoardId = DashBoardId }).NewVisualUnitId;

            // The client is replaced by one signed in as Basic, so the two dashboards below belong
            // to Basic.
            client = SignedIn.As(SignedIn.Basic);
            BasicDashBoardIds = new[] { 1, 2 }.Select(i => client.AddNewDashBoard(new Request_AddNewDashBoard { DashBoardName = "Site " + Guid.NewGuid().ToString("N"), DashBoardDescription = "" }).DashBoardId).ToArray();
        }
    }

    /// <summary>
    /// A browser with its own cookies: pages, their post-backs, and the JSON calls the pages'
    /// script makes to page methods and to webservices.asmx.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// All requests of one Browser share this container, so the sign-in and session cookies set
        /// by one response go out with every later request.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();
        /// <summary>The path and query where the last request ended, after redirects.</summary>
        public string Url;

        /// <summary>
        /// Sends a GET, or a POST when a body is given, and returns the response text. It also
        /// records where the request ended in Url.
        /// </summary>
        public string Send(string path, string contentType = null, byte[] body = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8080" + path);
            request.CookieContainer = Cookies;
            // Timeout is in milliseconds, so this allows 120 seconds for slow first requests to
            // the FastCGI server.
            request.Timeout = 120000;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                using (Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            // Error statuses that still carry a response are read like any other, so tests can
            // inspect error pages. A WebException without a response, such as a refused
            // connection, is not caught.
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                // HttpWebRequest follows redirects, so this is the path of the last page reached,
                // which tests use to see where a redirect ended.
                Url = response.ResponseUri.PathAndQuery;
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Posts the page back as the browser does when the control is clicked: its hidden fields,
        /// the given fields (by control id, then value) and the control.
        /// </summary>
        public string Submit(string page, string control, params string[] fields)
        {
            // Only hidden inputs named with a leading "__" and written in the exact attribute
            // order name, id, value are copied. Their HTML-escaped values are decoded and then
            // URL-escaped. __EVENTTARGET is left out here because it is added below with the
            // clicked control.
            List<string> form = Regex.Matches(page, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"").Cast<Match>()
                .Where(m => m.Groups[1].Value != "__EVENTTARGET")
                .Select(m => m.Groups[1].Value + "=" + Uri.EscapeDataString(WebUtility.HtmlDecode(m.Groups[2].Value))).ToList();
            // fields alternates control id and value, so it must have an even length. Each id is
            // turned into the field's full name.
            for (int i = 0; i < fields.Length; i += 2) form.Add(Name(page, fields[i]) + "=" + Uri.EscapeDataString(fields[i + 1]));
            form.Add("__EVENTTARGET=" + Name(page, control));
            // The clicked control is also posted with a dummy value, so the page sees the button
            // itself as pressed.
            form.Add(Name(page, control) + "=x");
            string action = Regex.Match(page, "<form method=\"post\" action=\"([^\"]*)\"").Groups[1].Value;
            // The form's action is resolved against the page last requested. For example, with Url
            // "/account/signin.aspx" and action "./signin.aspx?ref=x", the post goes to
            // "/account/signin.aspx?ref=x".
            return Send(new Uri(new Uri("http://127.0.0.1:8080" + Url), WebUtility.HtmlDecode(action)).PathAndQuery, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(string.Join("&", form)));
        }

        private static string Name(string page, string id)
        {
            // Finds the first "$"-joined name ending in "$" plus the id and followed by a quote or
            // "&", such as a name ending in "$text_password". An id that is not on the page gives
            // "".
            return Regex.Match(page, "([\\w$]+\\$" + id + ")(?=[\"'&])").Groups[1].Value;
        }

        /// <summary>Calls a web method with {"clientDtoRequest": request}; returns the JSON it answers in "d", as XML.</summary>
        public XElement Call(string method, string request)
        {
            // The method's parameter must be named clientDtoRequest, because the request object is
            // wrapped under that key.
            string answer = Send(method, "application/json; charset=utf-8", Encoding.UTF8.GetBytes("{\"clientDtoRequest\":" + request + "}"));
            // The ASP.NET JSON answer holds the real answer as a JSON string under "d". The outer
            // JSON is parsed, the string is taken, and that string is parsed again.
            return Json(Json(answer).Element("d").Value);
        }

        private static XElement Json(string json)
        {
            // The JSON reader maps each property to an element of the same name. The maximum
            // quotas let large HTML answers through.
            return XElement.Load(JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(json), XmlDictionaryReaderQuotas.Max));
        }

        public static Browser SignedIn(string emailAddress, string password = ValtaTo.Tests.SignedIn.Password)
        {
            Browser browser = new Browser();
            string page = browser.Send("/account/signin.aspx");
            // The sign-in button is clicked with the email and password filled into their fields.
            browser.Submit(page, "button_signin", "text_email_address", emailAddress, "text_password", password);
            // A successful sign-in lands on the invite-colleagues page. Any other landing page
            // fails the test.
            Assert.Equal("/app/invite-colleagues.aspx", browser.Url);
            return browser;
        }
    }

    /// <summary>
    /// Binds SiteFixture to the "Site" collection, so the fixture is built once and handed to every
    /// test class that carries the collection attribute.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>
    /// The site's jobs over HTTP, as a browser or the pages' script calls them.
    /// </summary>
    [Collection("Site")]
    public class SiteTests
    {
        private readonly SiteFixture site;

        public SiteTests(SiteFixture site)
        {
            this.site = site;
        }

        private static string Text(string page, string id)
        {
            // Finds the element whose id ends in "_" plus the given id and returns its text up to
            // the next tag, or "" when there is no such element.
            return Regex.Match(page, "id=\"[\\w]*_" + id + "\"[^>]*>([^<]*)<").Groups[1].Value;
        }

        internal static string Register(Browser browser, string emailAddress)
        {
            string page = browser.Send("/account/register.aspx");
            // Fills every registration field. "4" is the role value chosen in the role list, and
            // the password is "Secret1!" so later tests can sign in with it.
            return browser.Submit(page, "button_register", "text_first_name", "Ada", "text_last_name", "Byron", "text_email_address", emailAddress,
                "text_password", "Secret1!", "text_reenter_password", "Secret1!", "list_user_roles", "4", "text_organization_name", "Clinic",
                "text_npi", "1234567890", "check_terms_of_service", "on");
        }

        [Fact]
        public void Register_ListsTheRolesAndRegisters()
        {
            Browser browser = new Browser();
            Assert.Contains("<option value=\"1\">Root</option>", browser.Send("/account/register.aspx"));
            string emailAddress = Guid.NewGuid().ToString("N") + "@example.health";
            // A successful registration shows the address on the success label. A fresh Guid
            // address keeps it from clashing with any earlier run.
            Assert.Equal(emailAddress, Text(Register(browser, emailAddress), "label_emailaddress_success"));
        }

        [Fact]
        public void Register_EmptyFieldsGetTheirMessages()
        {
            Browser browser = new Browser();
            // Posting with no field filled must fail the registration and show each field's own
            // message.
            string page = browser.Submit(browser.Send("/account/register.aspx"), "button_register");
            Assert.Contains("registration failed", Text(page, "status_message"));
            Assert.Equal("First name cannot be empty.", Text(page, "valmsg_text_first_name"));
            Assert.Equal("You must agree to the terms of service.", Text(page, "valmsg_check_terms_of_service"));
        }

        [Fact]
        public void SendConfirmRegistration_SendsTheEmailAgain()
        {
            Browser browser = new Browser();
            string emailAddress = Guid.NewGuid().ToString("N") + "@example.org";
            Register(browser, emailAddress);
            string page = browser.Submit(browser.Send("/account/send-confirm-registration.aspx"), "button_send_confirm_registration", "text_email_address", emailAddress);
            Assert.Equal(emailAddress, Text(page, "label_emailaddress_success"));
            // The registration sent one e-mail and the resend a second. The new address receives
            // nothing else, so exactly two messages are expected.
            Assert.Equal(2, Mailbox.To(emailAddress).Count);
        }

        /// <summary>Root approves the user, who may then sign in.</summary>
        private static void Approve(string emailAddress)
        {
            ServiceClient admin = SignedIn.As(SignedIn.Root);
            // Finds the user's id by filtering the user table on the address. Single requires
            // exactly one match, and the Guid-based address holds no quote that could break the
            // filter.
            int userId = Convert.ToInt32(admin.GetAllUsers(new Request_GetAllUsers()).Users.Tables[0].Select("EmailAddress = '" + emailAddress + "'").Single()["Id"]);
            // Setting the user to Approved, with role 4 and group 1, is what allows the later
            // sign-in.
            Assert.Equal(MessageStatus.StatusType.Success, admin.EditUser(new Request_EditUser { UserId = userId, RoleId = 4, GroupId = 1, UserNewStatus = (int)Helper.UserStatus.Approved }).Status.OperationStatus);
        }

        [Fact]
        public void ConfirmRegistration_TheEmailedLinkConfirmsOnce_ThenTheApprovedUserSignsIn()
        {
            Browser browser = new Browser();
            string emailAddress = Guid.NewGuid().ToString("N") + "@example.org";
            Register(browser, emailAddress);
            string link = "/account/confirm-registration.aspx?id=" + Mailbox.LinkId(emailAddress, "confirm-registration.aspx");
            // The first visit of the e-mailed link confirms the registration. The second visit
            // must fail because the link works only once.
            Assert.Contains("page_success_content", browser.Send(link));
            Assert.Contains("confirming the registration failed", Text(browser.Send(link), "status_message"));
            // Confirming alone does not approve the user, who must still be listed once as
            // Pending.
            Assert.Single(SignedIn.As(SignedIn.Root).GetUsers_UserStatus(new Request_GetUsers_UserStatus { UserStatus = "Pending" }).Users.Tables[0].Select("EmailAddress = '" + emailAddress + "'"));
            Approve(emailAddress);
            // Browser.SignedIn asserts the landing page, so this line fails the test if the
            // approved user cannot sign in.
            Browser.SignedIn(emailAddress, "Secret1!");
        }

        /// <summary>Sends the reset password e-mail through the page; returns the page of its link.</summary>
        private static string ResetPasswordLink(Browser browser, string emailAddress)
        {
            // Requests the reset from the reset-password page with the given address.
            string page = browser.Submit(browser.Send("/account/reset-password.aspx"), "button_send_reset_password", "text_email_address", emailAddress);
            Assert.Equal(emailAddress, Text(page, "label_emailaddress_success"));
            // The id comes from the newest reset e-mail, which is the one just sent.
            return "/account/reset-password.aspx?id=" + Mailbox.LinkId(emailAddress, "reset-password.aspx");
        }

        [Fact]
        public void ResetPassword_TheEmailedLinkSetsTheNewPasswordOnce_AndAWrongLinkIsRefused()
        {
            Browser browser = new Browser();
            string emailAddress = Guid.NewGuid().ToString("N") + "@example.org";
            Register(browser, emailAddress);
            Approve(emailAddress);
            string link = ResetPasswordLink(browser, emailAddress);
            // Setting the new password through the link shows the success content.
            Assert.Contains("page_success_content", browser.Submit(browser.Send(link), "button_set_new_password", "text_password", "Newpass1!", "text_reenter_password", "Newpass1!"));
            // Signing in with the new password proves it was stored.
            Browser.SignedIn(emailAddress, "Newpass1!");
            // The used link is now refused, as is a link with a random Guid id that was never
            // issued.
            Assert.Contains("link is not valid", Text(browser.Send(link), "status_message"));
            Assert.Contains("link is not valid", Text(browser.Send("/account/reset-password.aspx?id=" + Guid.NewGuid()), "status_message"));
        }

        [Fact]
        public void ResetPassword_EmptyFieldsGetTheirMessages()
        {
            Browser browser = new Browser();
            string page = browser.Submit(browser.Send("/account/reset-password.aspx"), "button_send_reset_password");
            Assert.Equal("Email address cannot be empty.", Text(page, "valmsg_text_email_address"));
            string emailAddress = Guid.NewGuid().ToString("N") + "@example.org";
            // This user is registered but never approved, and the reset link still opens the
            // new-password form.
            Register(browser, emailAddress);
            // Submitting that form empty must fail with the password-length message.
            page = browser.Submit(browser.Send(ResetPasswordLink(browser, emailAddress)), "button_set_new_password");
            Assert.Contains("setting the new password failed", Text(page, "status_message"));
            Assert.Equal("Password must be at least 6 characters.", Text(page, "valmsg_text_password"));
        }

        [Fact]
        public void ContactSupport_SendsTheMessage()
        {
            Browser browser = new Browser();
            string fullName = "Ada " + Guid.NewGuid().ToString("N");
            // Posts the contact form with every field filled.
            string page = browser.Submit(browser.Send("/pages/contact-support.aspx"), "buttonSubmit", "TextBoxFullName", fullName,
                "TextBoxEmailAddress", "Ada@Example.health", "TextBoxPhoneNumber", "555-123-4567", "TextBoxOrganization", "Clinic", "TextBoxMessage", "The reports are slow.");
            Assert.Contains("page_success_content", page);
            Assert.DoesNotContain("page_initial_content", page);
            // The support message is found by the unique full name. The sender's address is
            // expected in lower case although it was typed with capitals.
            Assert.Contains(Mailbox.To("support@example.org"), mail => mail.Contains(fullName) && mail.Contains("ada@example.health"));
        }

        [Fact]
        public void ContactSupport_InvalidInputShowsTheFieldErrors()
        {
            Browser browser = new Browser();
            string page = browser.Submit(browser.Send("/pages/contact-support.aspx"), "buttonSubmit", "TextBoxEmailAddress", "not-an-address");
            Assert.DoesNotContain("page_success_content", page);
            Assert.Equal("Full name cannot be empty.", Text(page, "ValidationMsg_TextBoxFullName"));
            // Only the presence of a message for the malformed address is checked, not its
            // wording.
            Assert.NotEqual("", Text(page, "ValidationMsg_TextBoxEmailAddress"));
        }

        [Fact]
        public void SignIn_GoesOnToTheApp_AndSignOutEndsIt()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            // The sign-out link is clicked on the access-denied page, which a signed-in user can
            // open.
            browser.Submit(browser.Send("/app/page-access-denied.aspx"), "link_signout");
            Assert.Equal("/account/signin.aspx", browser.Url);
            browser.Send("/app/invite-colleagues.aspx");
            // After sign-out an app page sends the browser to the sign-in page. StartsWith allows
            // a query string to follow the path.
            Assert.StartsWith("/account/signin.aspx", browser.Url);
        }

        [Fact]
        public void SignIn_WrongPasswordShowsAMessage()
        {
            Browser browser = new Browser();
            string page = browser.Submit(browser.Send("/account/signin.aspx"), "button_signin", "text_email_address", SignedIn.Root, "text_password", "wrong");
            Assert.Equal("/account/signin.aspx", browser.Url);
            Assert.Contains("sign in failed", Text(page, "status_message"));
        }

        [Fact]
        public void SignIn_SetsTheSessionKey_AndANewBrowserSessionWithItIsSignedOut()
        {
            CookieCollection cookies = Browser.SignedIn(SignedIn.Root).Cookies.GetCookies(new Uri("http://127.0.0.1:8080/"));
            // Sign-in stores the ASP.NET session id as the app's own session key.
            Assert.Equal(cookies["ASP.NET_SessionId"].Value, cookies["ValtaTo_SessionKey"].Value);
            Browser restarted = new Browser();
            // Copying every cookie except the session id acts like a restarted browser. The app
            // sees the old session key in a new session and sends the user to sign in with
            // ref=new_session.
            foreach (Cookie cookie in cookies) if (cookie.Name != "ASP.NET_SessionId") restarted.Cookies.Add(cookie);
            restarted.Send("/app/invite-colleagues.aspx");
            Assert.Equal("/account/signin.aspx?ref=new_session", restarted.Url);
        }

        [Fact]
        public void AdminTasks_ShowTheLinksToAnAdministrator_AndSendOthersToAccessDenied()
        {
            Assert.Contains("link_manage_listeners", Browser.SignedIn(SignedIn.Root).Send("/app/admin-tasks.aspx"));
            // Basic is not an administrator, so the admin tasks page redirects Basic to access
            // denied.
            Browser basic = Browser.SignedIn(SignedIn.Basic);
            basic.Send("/app/admin-tasks.aspx");
            Assert.Equal("/app/page-access-denied.aspx", basic.Url);
        }

        [Fact]
        public void AdminPages_ReferenceTheirScript_WhichDefinesTheFunctionsThePageCalls()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            // Each array holds the page name first, then the functions its script must define. The
            // page "manage_listeners" is spelled with an underscore, unlike the others.
            foreach (string[] page in new[] { new[] { "invite-colleagues", "showSendInvitesDialog", "sendInvites" }, new[] { "manage-audit", "getAuditData" },
                new[] { "manage_listeners", "showUploadFileDialog", "showUploadedFilesDialog", "deleteUploadedFile", "uploadFileResponse" } })
            {
                Assert.Contains("<script type=\"text/javascript\" src=\"/js/" + page[0] + ".js\"></script>", browser.Send("/app/" + page[0] + ".aspx"));
                string script = browser.Send("/js/" + page[0] + ".js");
                // A function counts as defined when it is written either as a function declaration
                // or as an object member ("name: function").
                Assert.All(page.Skip(1), name => Assert.Matches("function " + name + "\\(|\\b" + name + ": function", script));
            }
        }

        [Fact]
        public void InviteColleagues_SendsInvitesAndListsTheInvitees()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            string emailAddress = Guid.NewGuid().ToString("N") + "@example.org";
            XElement answer = browser.Call("/app/invite-colleagues.aspx/SendInvites",
                "{\"invitees\":[{\"firstName\":\"Ada\",\"lastName\":\"Byron\",\"emailAddress\":\"" + emailAddress + "\"}],\"message\":\"Join us\"}");
            // A statusCode of "1" is the web methods' success code, and "0" their refusal, as the
            // other tests use them.
            Assert.Equal("1", answer.Element("statusCode").Value);
            // Reloading the page must list the invitee's row with the state Invited.
            Assert.Contains("<td>" + emailAddress + "</td><td>Invited</td>", browser.Send("/app/invite-colleagues.aspx"));
        }

        [Fact]
        public void Audit_ListsTheUsersAndReturnsTheAuditOfOne()
        {
            // Basic signs in first, so the audit holds a sign-in entry for user 2 before the
            // request.
            Browser basic = Browser.SignedIn(SignedIn.Basic);
            Browser browser = Browser.SignedIn(SignedIn.Root);
            Assert.Contains(">Basic User (basic@valtato.local)</option>", browser.Send("/app/manage-audit.aspx"));
            // The empty dates and message put no limit on the search, while auditUser 2 restricts
            // it to Basic.
            string request = "{\"auditFrom\":\"\",\"auditTo\":\"\",\"auditUser\":2,\"auditMessage\":\"\",\"pageNumber\":1,\"pageSize\":200}";
            // Basic's own request for the audit is refused with statusCode "0".
            Assert.Equal("0", basic.Call("/app/manage-audit.aspx/GetAuditData", request).Element("statusCode").Value);
            XElement answer = browser.Call("/app/manage-audit.aspx/GetAuditData", request);
            Assert.Equal("1", answer.Element("statusCode").Value);
            Assert.Contains("<td>basic@valtato.local signed in.</td>", answer.Element("auditDataAsHtml").Value);
            // Root also just signed in, so the absence of Root's address shows that the filter by
            // user works.
            Assert.DoesNotContain("root@valtato.local", answer.Element("auditDataAsHtml").Value);
        }

        [Fact]
        public void Listeners_UploadAFileThenListAndDeleteIt()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root), basic = Browser.SignedIn(SignedIn.Basic);
            Assert.Contains("Exam CSV upload", browser.Send("/app/manage_listeners.aspx"));
            string boundary = Guid.NewGuid().ToString("N"), fileName = boundary + ".csv";
            // Builds the multipart body by hand: the listener id field, then a small CSV file
            // named after the boundary, so the name is unique.
            string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"hidden_listener_id\"\r\n\r\n2\r\n--" + boundary
                + "\r\nContent-Disposition: form-data; name=\"file_upload\"; filename=\"" + fileName + "\"\r\nContent-Type: text/csv\r\n\r\na,b\r\n1,2\r\n--" + boundary + "--\r\n";
            // The handler answers with a call to uploadFileResponse. The first argument is 0 for
            // Basic's refused upload and 1, with an empty message, for Root's.
            Assert.Contains("uploadFileResponse(0,", basic.Send("/UploadFileHandler.ashx", "multipart/form-data; boundary=" + boundary, Encoding.UTF8.GetBytes(body)));
            Assert.Contains("parent.valtaToListeners.uploadFileResponse(1,'');", browser.Send("/UploadFileHandler.ashx", "multipart/form-data; boundary=" + boundary, Encoding.UTF8.GetBytes(body)));

            Assert.Equal("0", basic.Call("/app/manage_listeners.aspx/GetUploadedFiles", "{\"listenerId\":2}").Element("statusCode").Value);
            XElement files = browser.Call("/app/manage_listeners.aspx/GetUploadedFiles", "{\"listenerId\":2}");
            string html = files.Element("uploadedFilesAsHtml").Value;
            Assert.Contains(fileName, html);
            // Takes the row id of the row that holds the file name. The negative lookahead stops
            // the match from running past one row's "</tr>".
            string fileId = Regex.Match(html, "id='row_file_(\\d+)'(?:(?!</tr>).)*" + fileName).Groups[1].Value;
            Assert.Equal("0", basic.Call("/app/manage_listeners.aspx/DeleteUploadedFile", "{\"listenerId\":2,\"uploadFileId\":" + fileId + "}").Element("statusCode").Value);
            // Basic's delete is refused, and the file must still be listed.
            Assert.Contains(fileName, browser.Call("/app/manage_listeners.aspx/GetUploadedFiles", "{\"listenerId\":2}").Element("uploadedFilesAsHtml").Value);
            Assert.Equal("1", browser.Call("/app/manage_listeners.aspx/DeleteUploadedFile", "{\"listenerId\":2,\"uploadFileId\":" + fileId + "}").Element("statusCode").Value);
            // After Root deletes the file, it must be gone from the list.
            Assert.DoesNotContain(fileName, browser.Call("/app/manage_listeners.aspx/GetUploadedFiles", "{\"listenerId\":2}").Element("uploadedFilesAsHtml").Value);
        }

        [Fact]
        public void AppMaster_ShowsTheUser_AndToAnAdministratorTheInboxCountAndAdminLink()
        {
            Browser basic = Browser.SignedIn(SignedIn.Basic);
            // Basic's note on its own dashboard makes sure Root's inbox counts at least one
            // notification.
            Call(basic, "AddNewDashBoardNote", "{\"dashBoardId\":" + site.BasicDashBoardIds[0] + ",\"dashBoardNote\":\"New for the inbox\"}");
            string page = Browser.SignedIn(SignedIn.Root).Send("/app/invite-colleagues.aspx");
            Assert.Equal(new[] { "Root User", "root@valtato.local", "Root" }, new[] { Text(page, "label_user_full_name"), Text(page, "label_user_email_address"), Text(page, "label_user_role_name") });
            // The inbox count must be a positive number or "50+".
            Assert.Matches("id=\"ctl00_link_notifications\"[^>]*>Inbox \\(<span class='notification-count'>([1-9][0-9]*|50\\+)</span>\\)", page);
            Assert.Contains("id=\"ctl00_link_admin_tasks\"", page);
            Assert.Equal("Root on ValtaTo", Text(page, "div_hidden_info"));

            page = basic.Send("/app/invite-colleagues.aspx");
            Assert.Equal("Basic User", Text(page, "label_user_full_name"));
            // Basic sees neither the inbox link nor the admin link.
            Assert.DoesNotContain("link_notifications", page);
            Assert.DoesNotContain("link_admin_tasks", page);
        }

        [Fact]
        public void SiteMaster_LinksToTheApplication()
        {
            string page = new Browser().Send("/pages/contact-support.aspx");
            // The master page's links are absolute addresses of the site and carry a ref
            // parameter.
            Assert.Contains("id=\"ctl00_link_home_logo\" href=\"http://127.0.0.1:8080?ref=logo\"", page);
            Assert.Contains("id=\"ctl00_link_tos\" href=\"http://127.0.0.1:8080/pages/terms-of-service.aspx?ref=footer\"", page);
            Assert.Contains("id=\"ctl00_hidden_google_analytics\" type=\"hidden\" value=\"no\"", page);
        }

        [Fact]
        public void UnhandledError_EndsOnPageError()
        {
            Browser browser = new Browser();
            // A query string holding an encoded script tag makes the request fail, and the site
            // answers with its error page.
            Assert.Contains("Sorry, an error occurred", browser.Send("/pages/contact-support.aspx?q=%3Cscript%3E"));
            Assert.Contains("Sorry, an error occurred", browser.Send("/account/register.aspx?q=%3Cscript%3E"));
        }

        [Fact]
        public void MissingPage_EndsOnPageNotFound()
        {
            Browser browser = new Browser();
            Assert.Contains("the page was not found", browser.Send("/app/no-such-page.aspx"));
            // The unknown page ends on the not-found page, and StartsWith allows a query string
            // after its path.
            Assert.StartsWith("/pages/page_not_found.aspx", browser.Url);
        }

        private XElement Call(Browser browser, string method, string request)
        {
            return browser.Call("/webservices.asmx/" + method, request);
        }

        [Fact]
        public void DashBoards_ListAndReorder()
        {
            // Root's list must include the fixture's dashboard. Other dashboards may be present,
            // so only inclusion is checked.
            XElement answer = Call(Browser.SignedIn(SignedIn.Root), "GetUserDashBoards", "{}");
            Assert.Equal("1", answer.Element("statusCode").Value);
            Assert.Contains(site.DashBoardId.ToString(), answer.Element("userDashBoards").Elements().Select(d => d.Element("DashBoardId").Value));

            Browser browser = Browser.SignedIn(SignedIn.Basic);
            List<string> ids = Call(browser, "GetUserDashBoards", "{}").Element("userDashBoards").Elements().Select(d => d.Element("DashBoardId").Value).ToList();
            Assert.Contains(site.BasicDashBoardIds[1].ToString(), ids);

            // Reversing Basic's full list and saving it must give back exactly that order.
            ids.Reverse();
            Assert.Equal("1", Call(browser, "ReorderUserDashBoards", "{\"dashBoardIds\":[" + string.Join(",", ids) + "]}").Element("statusCode").Value);
            Assert.Equal(ids, Call(browser, "GetUserDashBoards", "{}").Element("userDashBoards").Elements().Select(d => d.Element("DashBoardId").Value));
        }

        [Fact]
        public void DashBoards_ShareWithAUserAndRemoveTheShare()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            // The same JSON serves sharing with user 2, listing the share state, and removing the
            // share.
            string share = "{\"dashBoardId\":" + site.DashBoardId + ",\"userId\":2}";
            Assert.Equal("1", Call(browser, "ShareDashBoardUser", share).Element("statusCode").Value);
            // While the dashboard is shared, user 2 is listed with a remove wrapper. After the
            // share is removed, user 2 gets the add wrapper again.
            Assert.Contains("<div id='remove_shareuser_wrapper_2'>", Call(browser, "GetUsers_Share", share).Element("userDataAsHtml").Value);
            Assert.Equal("1", Call(browser, "RemoveShareDashBoardUser", share).Element("statusCode").Value);
            Assert.Contains("<div id='shareuser_wrapper_2'>", Call(browser, "GetUsers_Share", share).Element("userDataAsHtml").Value);
        }

        [Fact]
        public void DashBoards_VisualUnitsAndTheirCollapse()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            string dashBoard = "{\"dashBoardId\":" + site.DashBoardId + "}";
            // The fixture put exactly one visual unit on Root's dashboard.
            Assert.Equal(site.VisualUnitId.ToString(), Call(browser, "GetDashBoardVisualUnits", dashBoard).Element("visualUnitsInfo").Elements().Single().Element("VisualUnitId").Value);
            // expCol 0 collapses the unit. The answer, and a fresh read of the user's units, must
            // both show Collapsed as "Y".
            XElement collapsed = Call(browser, "DoExpColVisualUnit", "{\"visualUnitId\":" + site.VisualUnitId + ",\"expCol\":0}");
            Assert.Equal("Y", collapsed.Element("specificUserVisualUnitInfo").Elements().Single().Element("Collapsed").Value);
            Assert.Equal("Y", Call(browser, "GetUserVisualUnitsInfo", dashBoard).Element("userVisualUnitsInfo").Elements()
                .Single(v => v.Element("VisualUnitId").Value == site.VisualUnitId.ToString()).Element("Collapsed").Value);
        }

        [Fact]
        public void DashBoards_AddListAndDeleteNotes()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            string note = Guid.NewGuid().ToString("N");
            XElement added = Call(browser, "AddNewDashBoardNote", "{\"dashBoardId\":" + site.DashBoardId + ",\"dashBoardNote\":\"" + note + "\"}");
            Assert.Equal("1", added.Element("statusCode").Value);
            string notes = Call(browser, "GetDashBoardNotes", "{\"dashBoardId\":" + site.DashBoardId + "}").Element("dashBoardNotesData").Value;
            // Finds the id of the row that holds the note's unique text, staying within one row.
            string noteId = Regex.Match(notes, "id='row_dashboard_note_(\\d+)'>(?:(?!</tr>).)*" + note).Groups[1].Value;
            Assert.Equal("1", Call(browser, "DeleteDashBoardNote", "{\"noteId\":" + noteId + "}").Element("statusCode").Value);
            Assert.DoesNotContain(note, Call(browser, "GetDashBoardNotes", "{\"dashBoardId\":" + site.DashBoardId + "}").Element("dashBoardNotesData").Value);
        }

        [Fact]
        public void GetAllVisualUnits_ListsTheLibrary()
        {
            XElement answer = Call(Browser.SignedIn(SignedIn.Root), "GetAllVisualUnits", "{}");
            Assert.Equal("1", answer.Element("statusCode").Value);
            // The library must hold the fixture's unit with Root User as its creator.
            Assert.Contains(answer.Element("visualUnitInfo").Elements(), v => v.Element("id").Value == site.VisualUnitId.ToString() && v.Element("createdBy").Value == "Root User");
        }

        [Fact]
        public void DashBoardMethods_RefuseAStranger()
        {
            // A browser with no cookies has no sign-in, so the web method refuses it with
            // statusCode "0".
            Assert.Equal("0", Call(new Browser(), "GetUserDashBoards", "{}").Element("statusCode").Value);
        }
    }
}
