/*
 * Drives the account service end to end through ServiceClient, checking both the operation status
 * and the field key a failure is reported under. Small helpers build a unique address, register it
 * with no one signed in, find its id in Root's user list and have Root approve it. Tests that need
 * a signed-in user therefore chain NewEmailAddress, RegisterApproved and SignedIn.As in that
 * order. No test shares users with another, so each can run on a database left behind by earlier
 * runs.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// The account rules and error paths that no site test takes, through ServiceClient as
    /// the site calls it, against the MariaDB of scripts/db.sh and the SMTP catcher of
    /// scripts/smtp.sh. Each test registers its own users, under new addresses.
    /// </summary>
    public class AccountsTests
    {
        private const MessageStatus.StatusType Success = MessageStatus.StatusType.Success;
        private const MessageStatus.StatusType Failure = MessageStatus.StatusType.Failure;

        private static string NewEmailAddress()
        {
            // Format "N" gives 32 hex digits with no hyphens; twelve of them make a local part
            // such as "u" plus 12 characters, unlikely to repeat an address already registered in
            // the database.
            return "u" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.org";
        }

        private static Response_UserRegister Register(string emailAddress)
        {
            // Registration happens with no user signed in, so a new request is begun with null
            // first; the password "secret1" here is the one later sign-ins rely on.
            SignedIn.NewRequest(null);
            return new ServiceClient().UserRegister(new Request_UserRegister { EmailAddress = emailAddress, FirstName = "Test", LastName = "User",
                Password = "secret1", ReenterPassword = "secret1", RoleId = 4, OrganizationName = "Lab", NationalProviderID = "", AgreeTOS = true });
        }

        private static int UserId(ServiceClient admin, string emailAddress)
        {
            // The whole user table is filtered by a DataTable Select expression with the address
            // inside single quotes, which holds because generated addresses contain no apostrophe;
            // Single throws if the address is missing or listed twice.
            DataRow row = admin.GetAllUsers(new Request_GetAllUsers()).Users.Tables[0].Select("EmailAddress = '" + emailAddress + "'").Single();
            return Helper.ConvertToInt32(row["Id"]);
        }

        /// <summary>Registers a user and has Root approve them; returns Root's client.</summary>
        private static ServiceClient RegisterApproved(string emailAddress)
        {
            // The response is not checked here; a failed registration still surfaces, because
            // UserId below throws when the address is not in the user list.
            Register(emailAddress);
            ServiceClient admin = SignedIn.As(SignedIn.Root);
            // Approval sets role 4 and group 1 as well as the status; without this step, sign-in
            // is refused with the "UserStatus" field, as SignInRefusesAUserNotYetApproved shows.
            Assert.Equal(Success, admin.EditUser(new Request_EditUser { UserId = UserId(admin, emailAddress), RoleId = 4, GroupId = 1, UserNewStatus = (int)Helper.UserStatus.Approved }).Status.OperationStatus);
            return admin;
        }

        [Fact]
        public void RegisterRefusesATakenAddressAndInvalidFieldsUnderTheirKeys()
        {
            string emailAddress = NewEmailAddress();
            Register(emailAddress);
            // The repeated address fails, yet the response still reports the existing user's
            // status, "Registered", since nobody approved that user.
            Response_UserRegister taken = Register(emailAddress);
            Assert.Equal(Failure, taken.Status.OperationStatus);
            Assert.Equal("EmailAddressAlreadyRegistered", taken.Status.OperationResult.Field);
            Assert.Equal("Registered", taken.UserStatus);

            // Each field is invalid in its own way: malformed address, empty first name, passwords
            // that differ, negative role and terms not agreed; LastName and Password are valid and
            // must raise nothing.
            Response_UserRegister invalid = new ServiceClient().UserRegister(new Request_UserRegister { EmailAddress = "not-an-address", FirstName = "",
                LastName = "User", Password = "secret1", ReenterPassword = "secret2", RoleId = -1, AgreeTOS = false });
            Assert.Equal(Failure, invalid.Status.OperationStatus);
            // Keys are sorted so the check does not depend on dictionary order; the password
            // mismatch is keyed "ReenterPassword" and the bad RoleId "Role".
            Assert.Equal(new[] { "AgreeTOS", "EmailAddress", "FirstName", "ReenterPassword", "Role" }, invalid.Status.MessageResults.Keys.OrderBy(k => k));
        }

        [Fact]
        public void SendConfirmRegistrationIsRefusedOnceNoLongerRegistered()
        {
            SignedIn.NewRequest(null);
            // SignedIn.Basic is an approved user, so a new confirmation is refused and the
            // response names that current status.
            Response_UserSendConfirmRegistration approved = new ServiceClient().SendConfirmRegistration(new Request_UserSendConfirmRegistration { EmailAddress = SignedIn.Basic });
            Assert.Equal("SendConfirmRegistrationFailed", approved.Status.OperationResult.Field);
            Assert.Equal("Approved", approved.UserStatus);
            // For an address that was never registered, UserStatus comes back as an empty string.
            Assert.Equal("", new ServiceClient().SendConfirmRegistration(new Request_UserSendConfirmRegistration { EmailAddress = NewEmailAddress() }).UserStatus);
        }

        [Fact]
        public void SignInRefusesAUserNotYetApproved()
        {
            string emailAddress = NewEmailAddress();
            Register(emailAddress);
            // The password is correct, so the failure is keyed on "UserStatus" rather than on the
            // credentials.
            Response_UserSignIn notApproved = new ServiceClient().UserSignIn(new Request_UserSignIn { EmailAddress = emailAddress, Password = "secret1" });
            Assert.Equal(Failure, notApproved.Status.OperationStatus);
            Assert.Equal("UserStatus", notApproved.Status.OperationResult.Field);
        }

        [Fact]
        public void AnAppSettingIsReadByNameAndAnUnknownOneFails()
        {
            SignedIn.NewRequest(null);
            Response_GetAppSetting known = new ServiceClient().GetAppSetting(new Request_GetAppSetting { Name = "ApplicationName" });
            Assert.Equal(Success, known.Status.OperationStatus);
            Assert.Equal("ValtaTo", known.Value);
            // A name with no setting behind it must report Failure.
            Assert.Equal(Failure, new ServiceClient().GetAppSetting(new Request_GetAppSetting { Name = "NoSuchSetting" }).Status.OperationStatus);
        }

        [Fact]
        public void AuditDataIsFilteredByDateAndMessage()
        {
            ServiceClient admin = SignedIn.As(SignedIn.Root);
            // Dates go in as yyyy-MM-dd strings; with from and to both set to today, only today's
            // entries qualify.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            DataRowCollection rows = admin.GetAuditData(new Request_GetAuditData { AuditFrom = today, AuditTo = today, AuditUser = -1,
                AuditMessage = "signed in", PageNumber = 1, PageSize = 200 }).AuditData.Tables[0].Rows;
            // The filter must find at least one row, and every row kept by the "signed in" message
            // must be of type SignInSuccess; zero rows fails too.
            Assert.True(rows.Count > 0 && rows.Cast<DataRow>().All(row => (string)row["AuditType"] == "SignInSuccess"));

            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            // Starting from tomorrow, with AuditTo and AuditMessage empty and AuditUser -1, the
            // query must return no rows.
            Assert.Equal(0, admin.GetAuditData(new Request_GetAuditData { AuditFrom = tomorrow, AuditTo = "", AuditUser = -1, AuditMessage = "", PageNumber = 1, PageSize = 200 })
                .AuditData.Tables[0].Rows.Count);
        }

        [Fact]
        public void APreferenceIsSetAndReadBackAsItsType()
        {
            string emailAddress = NewEmailAddress();
            RegisterApproved(emailAddress);
            // Signs in as the newly approved user, with the password Register used.
            ServiceClient client = SignedIn.As(emailAddress, "secret1");

            // Assert.Equal compares 7 with the returned object through Equals, so the test passes
            // only if the value comes back as a boxed int, not as a string.
            Assert.Equal(Success, client.SetUserPreference(new Request_SetUserPreference { PreferenceName = Helper.UserPreference.CurrentDashBoardId, PreferenceType = typeof(int), PreferenceValue = 7 }).Status.OperationStatus);
            Assert.Equal(7, client.GetUserPreference(new Request_GetUserPreference { PreferenceName = Helper.UserPreference.CurrentDashBoardId, PreferenceType = typeof(int) }).PreferenceValue);
        }

        [Fact]
        public void AListenerProgramReadsItsOwnLogPath()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            // Both the single-listener call and the listener list must give the same log source
            // path for the first program of listener 2.
            Assert.Equal("/tmp/valtato/listeners/2/log", client.GetListener(new Request_GetListener { ListenerId = 2 }).ListenerInfo.ListenerProgramList[0].LoadLogFileSourcePath);
            Assert.Equal("/tmp/valtato/listeners/2/log", client.GetListeners(new Request_GetListeners { Available = "" }).ListenerInfoList.Single(l => l.Id == 2).ListenerProgramList[0].LoadLogFileSourcePath);
        }

        [Fact]
        public void AnUploadOfAnotherFileTypeIsRefused()
        {
            // The file is written first so that the refusal comes from the extension check and not
            // from a missing file.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory("/tmp/valtato/temp").FullName, "exams.txt"), "a,b\n");
            Response_UploadFile wrongType = SignedIn.As(SignedIn.Root).UploadFile(new Request_UploadFile { ListenerId = 2, OriginalFileName = "exams.txt" });
            Assert.Equal(Failure, wrongType.Status.OperationStatus);
            // The message names the only allowed extension, .csv.
            Assert.Contains("Allowed file extension: .csv", wrongType.Status.OperationResult.Message);
        }
    }
}
