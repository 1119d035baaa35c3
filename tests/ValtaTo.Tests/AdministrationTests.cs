/*
 * Drives the site's web methods over HTTP. Each test signs a seeded user into a Browser, posts a
 * JSON body to "/webservices.asmx/<method>" and reads the XML answer. The expected names, counts
 * and ids are the values the site's seed data must hold. Tests change shared state: new users are
 * registered under fresh GUID addresses, a dashboard is added to role 5, and Root's account is
 * changed and then reset. [Collection("Site")] gives every test the same SiteFixture, which
 * supplies the seeded dashboard ids.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// The web methods of the visual-unit editor's lists, user administration, settings and the
    /// inbox, over HTTP against the started site.
    /// </summary>
    [Collection("Site")]
    public class AdministrationTests
    {
        /// <summary>
        /// The fixture shared by the "Site" collection; the tests use it only for DashBoardId and
        /// BasicDashBoardIds.
        /// </summary>
        private readonly SiteFixture site;

        public AdministrationTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// The request is the JSON body as raw text. The answer is the XML the web method returns,
        /// so callers read members by element name.
        /// </summary>
        private static XElement Call(Browser browser, string method, string request)
        {
            return browser.Call("/webservices.asmx/" + method, request);
        }

        /// <summary>The member of each item of the answer's list.</summary>
        private static string[] Values(XElement answer, string list, string member)
        {
            // The items keep the answer's order, so Assert.Equal on the result also checks order.
            // If the list, or the member in any item, is missing, Element returns null and the
            // next call throws, so the test fails rather than skipping it.
            return answer.Element(list).Elements().Select(item => item.Element(member).Value).ToArray();
        }

        [Fact]
        public void EditorLists_MatchTheSeed()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            Assert.Equal(new[] { "Exam Count", "Turnaround Time" }, Values(Call(browser, "GetMeasureList", "{}"), "measureList", "FieldName"));
            Assert.Contains("Modality", Values(Call(browser, "GetDimensionList", "{}"), "dimensionList", "FieldName"));
            // Only the number of filterable fields is checked here, not their names.
            Assert.Equal(4, Values(Call(browser, "GetFilterableList", "{}"), "filterableList", "FieldName").Length);
            Assert.Equal(new[] { "Average", "Maximum", "Minimum", "Total" }, Values(Call(browser, "GetAggregateList", "{\"hlDataType\":3}"), "aggregateList", "AggregateFunction"));
            Assert.Equal(new[] { "Year", "Month" }, Values(Call(browser, "GetBinList", "{\"metaDataId\":5}"), "binList", "Name"));
            XElement values = Call(browser, "GetFilterValueList", "{\"metaDataId\":3,\"filterValueText\":\"M\"}");
            // The total count comes first, then the list's Value entries: "2" followed by the two
            // values the text "M" brings back.
            Assert.Equal(new[] { "2", "- personalized via user setting -", "MR" }, new[] { values.Element("totalValuesCount").Value }.Concat(Values(values, "filterValueList", "Value")));
            // The request names XR before US but the answer lists US first, so the order comes
            // from the server.
            Assert.Equal(new[] { "US", "XR" }, Values(Call(browser, "FilterSearchListMetaDataValue", "{\"metaDataId\":3,\"filterValues\":[\"XR\",\"US\"]}"), "metaDataValues", "Value"));
            XElement providers = Call(browser, "FindProviders", "{\"findText\":\"Anna\"}");
            Assert.Equal(new[] { "1", "Anna Berg" }, new[] { providers.Element("totalProvidersCount").Value }.Concat(Values(providers, "providersData", "FullName")));
        }

        [Fact]
        public void Users_ListedByStatus_ApprovedWithAnEmail_RejectedAndDeleted()
        {
            // Three new addresses per run, so no registration collides with one from an earlier
            // run.
            string[] emailAddresses = Enumerable.Range(0, 3).Select(i => Guid.NewGuid().ToString("N") + "@example.org").ToArray();
            foreach (string emailAddress in emailAddresses)
            {
                // Each registration uses a fresh, signed-out Browser. The account is then
                // confirmed through ServiceClient with the GUID taken from the mailed link, which
                // leaves it Pending.
                SiteTests.Register(new Browser(), emailAddress);
                new ServiceClient().ConfirmRegistration(new Request_UserConfirmRegistration { ConfirmGuid = Mailbox.LinkId(emailAddress, "confirm-registration.aspx") });
            }
            Browser admin = Browser.SignedIn(SignedIn.Root);
            XElement pending = Call(admin, "GetUsersByStatus", "{\"userStatus\":\"Pending\"}");
            // Subset allows other pending users to be listed as well; only the three new addresses
            // must appear.
            Assert.Subset(Values(pending, "usersData", "EmailAddress").ToHashSet(), emailAddresses.ToHashSet());
            // Finds, in the HTML table, the row whose id is row_user_N and which holds the address
            // before that row's closing tag. The (?!</tr>) guard keeps the match inside one row,
            // and '.' does not cross a line break. An address that is not found gives an empty id.
            string[] ids = emailAddresses.Select(e => Regex.Match(pending.Element("usersTableData").Value, "<tr id='row_user_(\\d+)'>(?:(?!</tr>).)*" + e).Groups[1].Value).ToArray();

            Assert.Equal("1", Call(admin, "ApproveUserAccount", "{\"userId\":" + ids[0] + ",\"roleId\":4,\"groupId\":1,\"comment\":\"Welcome aboard\"}").Element("statusCode").Value);
            // (.|\n)* lets the match run across line breaks between the subject and the approval
            // comment in the mail text.
            Assert.Matches("ValtaTo - Registration Approved(.|\n)*Welcome aboard", Mailbox.To(emailAddresses[0]).First());
            Assert.Equal("1", Call(admin, "UserAccount", "{\"userId\":" + ids[0] + ",\"roleId\":3,\"groupId\":1}").Element("statusCode").Value);
            // Checks that the role change made by UserAccount shows in the Approved list as RoleId
            // 3.
            Assert.Contains(Call(admin, "GetUsersByStatus", "{\"userStatus\":\"Approved\"}").Element("usersData").Elements(), u => u.Element("EmailAddress").Value == emailAddresses[0] && u.Element("RoleId").Value == "3");
            XElement mismatch = Call(admin, "ChangeUserPassword", "{\"emailAddress\":\"" + emailAddresses[0] + "\",\"password\":\"" + SignedIn.Password + "\",\"reenterPassword\":\"other\"}");
            // A mismatched re-entry returns a MessageResults entry keyed ReenterPassword rather
            // than a success status.
            Assert.NotNull(mismatch.Element("status").Element("MessageResults").Element("ReenterPassword"));
            Assert.Equal("1", Call(admin, "ChangeUserPassword", "{\"emailAddress\":\"" + emailAddresses[0] + "\",\"password\":\"" + SignedIn.Password + "\",\"reenterPassword\":\"" + SignedIn.Password + "\"}").Element("statusCode").Value);
            // Signs in as the approved user with the new password; the result is not checked
            // beyond the call itself.
            Browser.SignedIn(emailAddresses[0]);

            Assert.Equal("1", Call(admin, "RejectUserAccount", "{\"userId\":" + ids[1] + "}").Element("statusCode").Value);
            // The closing quote after the id keeps an id such as 12 from matching row_user_123.
            Assert.Contains("row_user_" + ids[1] + "'", Call(admin, "GetUsersByStatus", "{\"userStatus\":\"Rejected\"}").Element("usersTableData").Value);
            Assert.Equal("1", Call(admin, "DeleteUserAccount", "{\"userId\":" + ids[2] + "}").Element("statusCode").Value);
            Assert.Contains("row_user_" + ids[2] + "'", Call(admin, "GetUsersByStatus", "{\"userStatus\":\"Deleted\"}").Element("usersTableData").Value);
        }

        [Fact]
        public void RolesGroupsAndARolesDashBoards_AreListed()
        {
            // Adds the site's dashboard to role 5 through ServiceClient, so the browser calls
            // below can read it back.
            SignedIn.As(SignedIn.Root).AddRoleDashBoard(new Request_AddRoleDashBoard { RoleId = 5, DashBoardId = site.DashBoardId });
            Browser browser = Browser.SignedIn(SignedIn.Root);
            Assert.Equal(new[] { "Root", "Admin", "PowerUser", "Basic", "LabAdmin" }, Values(Call(browser, "GetRoles", "{}"), "userRolesData", "Name"));
            Assert.Equal(new[] { "Radiology" }, Values(Call(browser, "GetGroups", "{}"), "userGroupsData", "Name"));
            XElement roleDashBoards = Call(browser, "GetRoleDashBoards", "{\"roleId\":5}");
            string table = roleDashBoards.Element("roleDashBoardsData").Value;
            Assert.Contains("<tr id='row_role_dashboard_" + site.DashBoardId + "'><td class='role-dashboard-name'>Site ", table);
            // The count the answer reports must equal the number of table rows in the HTML it
            // returns.
            Assert.Equal(Regex.Matches(table, "<tr ").Count.ToString(), roleDashBoards.Element("roleDashBoardsCount").Value);
        }

        [Fact]
        public void UserAttributesAndAUsersSavedValues_AreReadSavedAndFilterTheUsersRuns()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            XElement attributes = Call(browser, "GetUserAttributes", "{}");
            Assert.Equal(new[] { "Modality", "Patient Type" }, Values(attributes, "userAttributesFieldList", "FieldName"));
            // Last() takes the Patient Type entry, because the field list above puts Patient Type
            // last.
            XElement patientTypes = attributes.Element("userAttributesValueList").Elements().Last();
            Assert.Equal(new[] { "Inpatient", "Outpatient", "Emergency" }, Values(patientTypes, "ValueList", "Value"));
            // Single requires user 2 to have exactly one saved attribute: Outpatient on metaData
            // 4.
            XElement saved = Call(browser, "GetUserSavedAttributes", "{\"UserId\":2}").Element("userSavedAttributes").Elements().Single();
            Assert.Equal(new[] { "4", "Outpatient" }, new[] { saved.Element("MetaDataId").Value, saved.Element("FilterValue").Value });

            // Root gives itself Inpatient and Emergency and a provider; a unit personalized on Patient Type shows just those
            string valueIds = string.Join(",", new[] { 0, 2 }.Select(i => Values(patientTypes, "ValueList", "Id")[i]));
            // The JSON is left open after "attributes": so that each call can append its own
            // attribute array and the closing brace.
            string rootAccount = "{\"userId\":1,\"roleId\":1,\"groupId\":1,\"allowPatientLookup\":true,\"allowDataExport\":true,\"providerId\":2,\"attributes\":";
            Assert.Equal("1", Call(browser, "UserAccount", rootAccount + "[{\"metaDataId\":4,\"metaDataValueIds\":[" + valueIds + "]}]}").Element("statusCode").Value);
            // UserId -1 reads the signed-in Root's saved values, as the assertions that follow
            // expect.
            XElement rootSaved = Call(browser, "GetUserSavedAttributes", "{\"UserId\":-1}");
            // The chosen ids were indices 0 and 2, Inpatient and Emergency, and they come back
            // comma-joined in that order, together with provider 2, Carl Dahl.
            Assert.Equal(new[] { "Inpatient,Emergency", "2", "Carl Dahl" }, new[] { rootSaved.Element("userSavedAttributes").Elements().Single().Element("FilterValue").Value,
                rootSaved.Element("providerId").Value, rootSaved.Element("providerFullName").Value });
            string personalized = Call(browser, "SaveAsNewVisualUnit", "{\"name\":\"Mine\",\"measures\":[{\"id\":1,\"aggregateFunction\":\"Total\"}],\"dimensionRow\":[{\"id\":4}],\"filterable\":[{\"id\":4,\"filterValueListId\":900001}]}").Element("newVisualUnitId").Value;
            // The expected rows are counts per patient type with Outpatient left out. That leaves
            // exactly Root's saved values, Inpatient and Emergency, so personalization is what
            // filtered the run.
            Assert.Equal(RenderingTests.Seed("SELECT PatientType, COUNT(*) FROM Exam WHERE PatientType <> 'Outpatient' GROUP BY PatientType"),
                WorkspaceTests.Rows(Call(browser, "RunVisualUnitWithId", "{\"visualUnitId\":" + personalized + ",\"pageSize\":100}").Element("dataDisplayAsHtml").Value));

            // An empty attribute array clears Root's saved values, so later tests find none.
            Assert.Equal("1", Call(browser, "UserAccount", rootAccount + "[]}").Element("statusCode").Value);
            Assert.Empty(Call(browser, "GetUserSavedAttributes", "{\"UserId\":-1}").Element("userSavedAttributes").Elements());
        }

        [Fact]
        public void EmailNotificationSettings_AreSaved()
        {
            // Only emailNewNotes is sent. The preference left out of the request reads false
            // below.
            Assert.Equal("1", Call(Browser.SignedIn(SignedIn.Basic), "ChangeSettingsEmailNotifications", "{\"emailNewNotes\":true}").Element("statusCode").Value);
            ServiceClient client = SignedIn.As(SignedIn.Basic);
            Assert.Equal(true, client.GetUserPreference(new Request_GetUserPreference { PreferenceName = Helper.UserPreference.EmailNewNotes, PreferenceType = typeof(bool) }).PreferenceValue);
            Assert.Equal(false, client.GetUserPreference(new Request_GetUserPreference { PreferenceName = Helper.UserPreference.EmailSummaryReport, PreferenceType = typeof(bool) }).PreferenceValue);
        }

        [Fact]
        public void Notifications_AreReadAndNewUntilSeen()
        {
            Call(Browser.SignedIn(SignedIn.Basic), "AddNewDashBoardNote", "{\"dashBoardId\":" + site.BasicDashBoardIds[0] + ",\"dashBoardNote\":\"For the inbox\"}");
            Browser browser = Browser.SignedIn(SignedIn.Root);
            // The newest notification is expected first, and should be the note Basic User has
            // just added.
            XElement newest = Call(browser, "GetNotifications", "{}").Element("notificationMessages").Elements().First();
            Assert.StartsWith("Basic User added a new note in workspace: <a href=", newest.Element("Message").Value);
            Assert.Equal("true", newest.Element("New").Value);
            // A second read shows the same notification no longer new, so reading the list marks
            // it seen.
            Assert.Equal("false", Call(browser, "GetNotifications", "{}").Element("notificationMessages").Elements().First().Element("New").Value);
        }
    }
}
