using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ValtaTo.BusinessLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// Accounts, the signed-in user and the five first business classes, through ServiceClient as
    /// the site calls it, against the MariaDB of scripts/db.sh and the SMTP catcher of
    /// scripts/smtp.sh. Each test registers its own users, under new addresses.
    /// </summary>
    public class AccountsTests
    {
        private const MessageStatus.StatusType Success = MessageStatus.StatusType.Success;
        private const MessageStatus.StatusType Fail = MessageStatus.StatusType.Fail;

        private static string NewEmailAddress()
        {
            return "u" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.org";
        }

        private static Response_UserRegister Register(string emailAddress)
        {
            SignedIn.NewRequest(null);
            return new ServiceClient().UserRegister(new Request_UserRegister { EmailAddress = emailAddress, FirstName = "Test", LastName = "User",
                Password = "secret1", ReenterPassword = "secret1", RoleId = 4, OrganizationName = "Lab", NationalProviderID = "", AgreeTOS = true });
        }

        private static int UserId(ServiceClient admin, string emailAddress)
        {
            DataRow row = admin.GetAllUsers(new Request_GetAllUsers()).Users.Tables[0].Select("EmailAddress = '" + emailAddress + "'").Single();
            return Helper.ConvertToInt32(row["Id"]);
        }

        private static bool HasUser(DataSet users, int userId)
        {
            return users.Tables[0].Select("Id = " + userId).Length == 1;
        }

        /// <summary>Registers a user and has Root approve them; returns Root's client.</summary>
        private static ServiceClient RegisterApproved(string emailAddress)
        {
            Register(emailAddress);
            ServiceClient admin = SignedIn.As(SignedIn.Root);
            Assert.Equal(Success, admin.EditUser(new Request_EditUser { UserId = UserId(admin, emailAddress), RoleId = 4, GroupId = 1, UserNewStatus = (int)Helper.UserStatus.Approved }).Status.OperationStatus);
            return admin;
        }

        [Fact]
        public void RegisterStoresTheUserAndEmailsTheConfirmationLink()
        {
            string emailAddress = NewEmailAddress();
            Response_UserRegister response = Register(emailAddress);

            Assert.Equal(Success, response.Status.OperationStatus);
            Assert.Equal("Registered", response.UserStatus);
            Assert.Contains("ValtaTo - Confirm Registration", Mailbox.To(emailAddress).Single());
            Assert.NotEqual("", Mailbox.LinkId(emailAddress, "confirm-registration.aspx"));
        }

        [Fact]
        public void RegisterRefusesATakenAddressAndInvalidFieldsUnderTheirKeys()
        {
            string emailAddress = NewEmailAddress();
            Register(emailAddress);
            Response_UserRegister taken = Register(emailAddress);
            Assert.Equal(Fail, taken.Status.OperationStatus);
            Assert.Equal("EmailAddressAlreadyRegistered", taken.Status.OperationResult.Field);
            Assert.Equal("Registered", taken.UserStatus);

            Response_UserRegister invalid = new ServiceClient().UserRegister(new Request_UserRegister { EmailAddress = "not-an-address", FirstName = "",
                LastName = "User", Password = "secret1", ReenterPassword = "secret2", RoleId = -1, AgreeTOS = false });
            Assert.Equal(Fail, invalid.Status.OperationStatus);
            Assert.Equal(new[] { "AgreeTOS", "EmailAddress", "FirstName", "ReenterPassword", "Role" }, invalid.Status.MessageResults.Keys.OrderBy(k => k));
        }

        [Fact]
        public void SendConfirmRegistrationEmailsAgainOnlyWhileRegistered()
        {
            string emailAddress = NewEmailAddress();
            Register(emailAddress);

            Assert.Equal(Success, new ServiceClient().SendConfirmRegistration(new Request_UserSendConfirmRegistration { EmailAddress = emailAddress }).Status.OperationStatus);
            Assert.Equal(2, Mailbox.To(emailAddress).Count);

            Response_UserSendConfirmRegistration approved = new ServiceClient().SendConfirmRegistration(new Request_UserSendConfirmRegistration { EmailAddress = SignedIn.Basic });
            Assert.Equal("SendConfirmRegistrationFailed", approved.Status.OperationResult.Field);
            Assert.Equal("Approved", approved.UserStatus);
            Assert.Equal("", new ServiceClient().SendConfirmRegistration(new Request_UserSendConfirmRegistration { EmailAddress = NewEmailAddress() }).UserStatus);
        }

        [Fact]
        public void SignInTakesTheRightPasswordOfAnApprovedUserOnly()
        {
            Assert.Equal("", SignedIn.SignIn(SignedIn.Basic, "wrong password"));
            Assert.NotEqual("", SignedIn.SignIn(SignedIn.Basic, SignedIn.Password));

            string emailAddress = NewEmailAddress();
            Register(emailAddress);
            Response_UserSignIn notApproved = new ServiceClient().UserSignIn(new Request_UserSignIn { EmailAddress = emailAddress, Password = "secret1" });
            Assert.Equal(Fail, notApproved.Status.OperationStatus);
            Assert.Equal("UserStatus", notApproved.Status.OperationResult.Field);
        }

        [Fact]
        public void ANewServiceClientFindsTheSignedInUserFromTheCookie()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            Assert.Equal(Success, client.AssertContext());
            Assert.Equal(1, client.SignedInUserContext.SignedInUserId);
            Assert.Equal(Helper.UserType.Root, client.SignedInUserContext.SignedInUserType);
            Assert.Equal(SignedIn.Root, client.SignedInUserContext.userObject.EmailAddress);

            SignedIn.NewRequest(null);
            ServiceClient anonymous = new ServiceClient();
            Assert.Null(anonymous.SignedInUserContext.userObject);
            Assert.Throws<Exception>(() => anonymous.AssertContext());
        }

        [Fact]
        public void SignOutEndsTheSession()
        {
            string authKey = SignedIn.SignIn(SignedIn.Basic, SignedIn.Password);
            SignedIn.NewRequest(authKey);
            ServiceClient client = new ServiceClient();
            Assert.Equal(2, client.SignedInUserContext.SignedInUserId);

            Assert.Equal(Success, client.UserSignOut(new Request_UserSignOut()).Status.OperationStatus);
            SignedIn.NewRequest(authKey);
            Assert.Equal(0, new ServiceClient().SignedInUserContext.SignedInUserId);
        }

        [Fact]
        public void AnAdministratorListsEditsRejectsAndDeletesUsers()
        {
            string emailAddress = NewEmailAddress();
            Register(emailAddress);
            ServiceClient admin = SignedIn.As(SignedIn.Root);
            DataSet users = admin.GetAllUsers(new Request_GetAllUsers()).Users;
            Assert.True(HasUser(users, 1) && HasUser(users, 2));
            int userId = UserId(admin, emailAddress);

            Assert.Equal(Success, admin.EditUser(new Request_EditUser { UserId = userId, RoleId = 2, GroupId = 1, AllowDataExport = true, UserNewStatus = (int)Helper.UserStatus.Approved }).Status.OperationStatus);
            DTO_User user = admin.GetUser(new Request_GetUserData { OtherUserId = userId }).UserObject;
            Assert.True(user.RoleId == 2 && user.GroupId == 1 && user.AllowDataExport && !user.AllowPatientLookup);
            Assert.NotEqual("", SignedIn.SignIn(emailAddress, "secret1"));

            Assert.Equal(Success, admin.RejectUser(new Request_RejectUser { UserId = userId }).Status.OperationStatus);
            Assert.True(HasUser(admin.GetUsers_UserStatus(new Request_GetUsers_UserStatus { UserStatus = "Rejected" }).Users, userId));
            Assert.Equal(Success, admin.DeleteUser(new Request_DeleteUser { UserId = userId }).Status.OperationStatus);
            Assert.True(HasUser(admin.GetUsers_UserStatus(new Request_GetUsers_UserStatus { UserStatus = "Deleted" }).Users, userId));
            Assert.Equal("", SignedIn.SignIn(emailAddress, "secret1"));
        }

        [Fact]
        public void RolesAndRoleInfo()
        {
            SignedIn.NewRequest(null);
            ServiceClient client = new ServiceClient();
            DataSet roles = client.GetUserRoles(new Request_GetUserRoles()).UserRoles;
            Assert.Equal(1, roles.Tables[0].Select("Name = 'Root' AND Id = 1").Length);

            Response_GetRoleInfo roleInfo = client.GetRoleInfo(new Request_GetRoleInfo { RoleId = 2 });
            Assert.Equal(Success, roleInfo.Status.OperationStatus);
            Assert.Equal("Admin", Helper.GetDataSetFieldValue(roleInfo.Role, "Name"));
        }

        [Fact]
        public void Groups()
        {
            SignedIn.NewRequest(null);
            Assert.Equal(1, new ServiceClient().GetUserGroups(new Request_GetUserGroups()).UserGroups.Tables[0].Select("Name = 'Radiology'").Length);
        }

        [Fact]
        public void AnAppSettingIsReadByNameAndAnUnknownOneFails()
        {
            SignedIn.NewRequest(null);
            Response_GetAppSetting known = new ServiceClient().GetAppSetting(new Request_GetAppSetting { Name = "ApplicationName" });
            Assert.Equal(Success, known.Status.OperationStatus);
            Assert.Equal("ValtaTo", known.Value);
            Assert.Equal(Fail, new ServiceClient().GetAppSetting(new Request_GetAppSetting { Name = "NoSuchSetting" }).Status.OperationStatus);
        }

        [Fact]
        public void AuditDataIsFilteredByDateAndUser()
        {
            SignedIn.As(SignedIn.Basic);
            ServiceClient admin = SignedIn.As(SignedIn.Root);
            string today = DateTime.Today.ToString("yyyy-MM-dd");

            Response_GetAuditData response = admin.GetAuditData(new Request_GetAuditData { AuditFrom = today, AuditTo = today, AuditUser = 2,
                AuditMessage = "signed in", PageNumber = 1, PageSize = 200 });
            Assert.Equal(Success, response.Status.OperationStatus);
            DataRowCollection rows = response.AuditData.Tables[0].Rows;
            Assert.True(rows.Count > 0 && rows.Cast<DataRow>().All(row => Helper.ConvertToInt32(row["UserId"]) == 2 && (string)row["AuditType"] == "SignInSuccess"));

            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            Assert.Equal(0, admin.GetAuditData(new Request_GetAuditData { AuditFrom = tomorrow, AuditTo = "", AuditUser = -1, AuditMessage = "", PageNumber = 1, PageSize = 200 })
                .AuditData.Tables[0].Rows.Count);
        }

        [Fact]
        public void APreferenceIsSetAndReadBackAsItsType()
        {
            string emailAddress = NewEmailAddress();
            RegisterApproved(emailAddress);
            ServiceClient client = SignedIn.As(emailAddress, "secret1");

            Assert.Equal(Success, client.SetUserPreference(new Request_SetUserPreference { PreferenceName = Helper.UserPreference.CurrentDashBoardId, PreferenceType = typeof(int), PreferenceValue = 7 }).Status.OperationStatus);
            Assert.Equal(7, client.GetUserPreference(new Request_GetUserPreference { PreferenceName = Helper.UserPreference.CurrentDashBoardId, PreferenceType = typeof(int) }).PreferenceValue);

            Assert.Equal(Success, client.ChangeSettingsEmailNotifications(new Request_ChangeSettingsEmailNotifications { EmailNewNotes = true }).Status.OperationStatus);
            Assert.Equal(true, client.GetUserPreference(new Request_GetUserPreference { PreferenceName = Helper.UserPreference.EmailNewNotes, PreferenceType = typeof(bool) }).PreferenceValue);
            Assert.Equal(false, client.GetUserPreference(new Request_GetUserPreference { PreferenceName = Helper.UserPreference.EmailSummaryReport, PreferenceType = typeof(bool) }).PreferenceValue);
        }

        [Fact]
        public void ContactSupportIsStoredAndEmailedAndRefusesAnEmptyNameAndABadAddress()
        {
            SignedIn.NewRequest(null);
            string fullName = "Contact " + Guid.NewGuid().ToString("N");
            Response_ContactSupport response = new ServiceClient().ContactSupport(new Request_ContactSupport { FullName = fullName, EmailAddress = "Someone@Example.org",
                PhoneNumber = "", Organization = "Lab", Message = "Please help." });
            Assert.Equal(Success, response.Status.OperationStatus);
            Assert.Contains(Mailbox.To("support@example.org"), mail => mail.Contains(fullName) && mail.Contains("someone@example.org"));

            Response_ContactSupport refused = new ServiceClient().ContactSupport(new Request_ContactSupport { FullName = " ", EmailAddress = "someone@",
                PhoneNumber = "", Organization = "", Message = "Please help." });
            Assert.Equal(MessageStatus.StatusType.Error, refused.Status.OperationStatus);
            Assert.Equal(new[] { "EmailAddress", "FullName" }, refused.Status.MessageResults.Keys.OrderBy(k => k));
        }

        [Fact]
        public void ListenersAreListedWithTheirProgramAndLatestLoad()
        {
            Response_GetListeners response = SignedIn.As(SignedIn.Root).GetListeners(new Request_GetListeners { Available = "Y" });
            Assert.Equal(Success, response.Status.OperationStatus);
            DTO_DataLoadListener listener = response.ListenerInfoList.Single(l => l.Name == "Exam CSV upload");
            Assert.Equal("/tmp/valtato/listeners/2/source/log", listener.ListenerProgramList.Single().LoadLogFileSourcePath);
            Assert.Equal(2, listener.LastDataLoadProcess.LoadNumber);
            Assert.DoesNotContain(response.ListenerInfoList, l => l.Available != "Y");
        }

        [Fact]
        public void AFileIsUploadedListedAndDeleted()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            string unprocessed = Directory.CreateDirectory("/tmp/valtato/listeners/2/Unprocessed").FullName;
            string fileName = "exams-" + Guid.NewGuid().ToString("N") + ".csv";
            File.WriteAllText(Path.Combine(Directory.CreateDirectory("/tmp/valtato/temp").FullName, fileName), "a,b\n1,2\n");
            File.WriteAllText("/tmp/valtato/temp/exams.txt", "a,b\n");

            Response_UploadFile wrongType = client.UploadFile(new Request_UploadFile { ListenerId = 2, OriginalFileName = "exams.txt" });
            Assert.Equal(Fail, wrongType.Status.OperationStatus);
            Assert.Contains("Allowed file extension: .csv", wrongType.Status.OperationResult.Message);

            Assert.Equal(Success, client.UploadFile(new Request_UploadFile { ListenerId = 2, OriginalFileName = fileName }).Status.OperationStatus);
            DataRow uploaded = client.GetUploadedFiles(new Request_GetUploadedFiles { ListenerId = 2 }).UploadedFiles.Tables[0].Select("OriginalFileName = '" + fileName + "'").Single();
            string loadFile = Path.Combine(unprocessed, (string)uploaded["LoadFileName"]);
            Assert.True(File.Exists(loadFile));

            Assert.Equal(Success, client.DeleteUploadedFile(new Request_DeleteUploadedFile { ListenerId = 2, UploadFileId = Helper.ConvertToInt32(uploaded["UploadFileId"]) }).Status.OperationStatus);
            Assert.False(File.Exists(loadFile));
            Assert.Empty(client.GetUploadedFiles(new Request_GetUploadedFiles { ListenerId = 2 }).UploadedFiles.Tables[0].Select("OriginalFileName = '" + fileName + "'"));
        }

        [Fact]
        public void NotificationsAreCountedAndListedNewUntilSeen()
        {
            string emailAddress = NewEmailAddress();
            RegisterApproved(emailAddress);
            new NotificationBL().AddNewNotification(new DTO_Notification { CreatedOn = DateTime.Now, CreatedUserId = 1, NotificationType = Helper.NotificationType.AddNote },
                new List<DTO_NotificationRef> { new DTO_NotificationRef { RefType = Helper.NotificationRefType.NoteId, RefIdValue = -1 } });
            ServiceClient client = SignedIn.As(emailAddress, "secret1");

            Response_GetNewNotificationCount count = client.GetNewNotificationCount(new Request_GetNewNotificationCount());
            Assert.Equal(Success, count.Status.OperationStatus);
            Assert.True(count.NotificationCount > 0);

            Response_GetNotifications first = client.GetNotifications(new Request_GetNotifications());
            Assert.Equal(Success, first.Status.OperationStatus);
            DTO_NotificationMessage message = first.NotificationMessages.First(m => m.Message == "A note was added and then deleted.");
            Assert.True(message.New);
            Assert.False(client.GetNotifications(new Request_GetNotifications()).NotificationMessages.Single(m => m.Id == message.Id).New);
        }
    }
}
