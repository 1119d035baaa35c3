// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using System.Transactions;
using System.Net.Mail;
using System.Net;
using System.Security.Cryptography;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer object for users: registration and its confirmation, sign-in and the
    /// session that finds the signed-in user again, passwords, and the administration of
    /// accounts. A user goes Registered, Confirmed (e-mail confirmed), Approved (may sign in),
    /// or Rejected/Deleted.
    /// </summary>
    [HasSelfValidation]
    public class UserBL
    {
        /// <summary>
        /// These properties hold one operation's input. Register and SettingsUserAccount copy a
        /// request into them, and ChangePassword and InitiateResetPassword set only what their
        /// ruleset reads. The SelfValidation methods then read them, so an instance carries the
        /// input of one call at a time. Values left over from an earlier call stay in place until
        /// they are overwritten.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string ReenterPassword { get; set; }
        public int RoleId { get; set; }
        public string OrganizationName { get; set; }
        public string NationalProviderID { get; set; }
        public bool AgreeTOS { get; set; }

        /// <summary>
        /// The cookie the session key travels in; Helper.GetAuthKey reads it.
        /// </summary>
        public const string AuthKeyCookie = "ValtaTo_AuthKey";

        /// <summary>
        /// The cookie BaseAppPage's new-browser-session check reads: the session id that
        /// Helper.GetSession gives at sign-in, emptied at sign-out.
        /// </summary>
        public const string SessionKeyCookie = "ValtaTo_SessionKey";

        /// <summary>
        /// Each ruleset name picks the SelfValidation methods tagged with it. UserRegister checks
        /// names, e-mail, password, role, organization and terms. UserAccount checks names and
        /// organization. Password checks only the password pair. ResetPassword checks only the
        /// e-mail address.
        /// </summary>
        public const string Ruleset_UserRegister = "UserRegister";
        public const string Ruleset_UserAccount = "UserAccount";
        public const string Ruleset_Password = "Password";
        public const string Ruleset_ResetPassword = "ResetPassword";

        #region Business Rule Validation

        /// <summary>
        /// Runs under both UserRegister and UserAccount. The fourth argument of each
        /// ValidationResult ("FirstName") is the key a message is filed under when
        /// MessageResults.Populate turns the results into response messages. An empty or null name
        /// gives only the empty message; a 101-character name gives only the length message.
        /// </summary>
        [SelfValidation(Ruleset = Ruleset_UserRegister)]
        [SelfValidation(Ruleset = Ruleset_UserAccount)]
        private void Validate_FirstName(ValidationResults results)
        {
            if (string.IsNullOrEmpty(this.FirstName))
            {
                results.AddResult(new ValidationResult("First name cannot be empty.", this, "FirstName", "FirstName", null));
            }
            else if (this.FirstName.Length > 100)
            {
                results.AddResult(new ValidationResult("First name cannot be more than 100 characters.", this, "FirstName", "FirstName", null));
            }
        }

        /// <summary>
        /// Follows the same rules as Validate_FirstName: empty or null fails, and more than 100
        /// characters fails. The else-if means at most one message is added for the field. Results
        /// are keyed "LastName".
        /// </summary>
        [SelfValidation(Ruleset = Ruleset_UserRegister)]
        [SelfValidation(Ruleset = Ruleset_UserAccount)]
        private void Validate_LastName(ValidationResults results)
        {
            if (string.IsNullOrEmpty(this.LastName))
            {
                results.AddResult(new ValidationResult("Last name cannot be empty.", this, "LastName", "LastName", null));
            }
            else if (this.LastName.Length > 100)
            {
                results.AddResult(new ValidationResult("Last name cannot be more than 100 characters.", this, "LastName", "LastName", null));
            }
        }

        /// <summary>
        /// Runs under UserRegister and ResetPassword. The checks go in order and stop at the first
        /// failure, so at most one message is added per call.
        /// </summary>
        [SelfValidation(Ruleset = Ruleset_UserRegister)]
        [SelfValidation(Ruleset = Ruleset_ResetPassword)]
        private void Validate_EmailAddress(ValidationResults results)
        {
            // The null/empty test comes first, so the Length and regex checks below never see a
            // null.
            if (string.IsNullOrEmpty(this.EmailAddress))
            {
                results.AddResult(new ValidationResult("Email address cannot be empty.", this, "EmailAddress", "EmailAddress", null));
            }
            else if (this.EmailAddress.Length > 100)
            {
                results.AddResult(new ValidationResult("Email address cannot be more than 100 characters.", this, "EmailAddress", "EmailAddress", null));
            }
            else if (!new RegexValidator(@"^[\w\.=-]+@[\w\.-]+\.[\w]{2,}$").Validate(this.EmailAddress).IsValid)
            {
                results.AddResult(new ValidationResult("Invalid email address format. Allowed format: name@company.domain",
                    this, "EmailAddress", "EmailAddress", null));
            }
        }

        /// <summary>
        /// Runs under UserRegister and Password. A short password is reported under "Password". A
        /// mismatch is reported under "ReenterPassword", so the message can sit next to the second
        /// box.
        /// </summary>
        [SelfValidation(Ruleset = Ruleset_UserRegister)]
        [SelfValidation(Ruleset = Ruleset_Password)]
        private void Validate_Password(ValidationResults results)
        {
            // A null password fails here through IsNullOrEmpty before Length is read. "abc12" (5
            // characters) fails, and "abcdef" passes on to the match check.
            if (string.IsNullOrEmpty(this.Password) || this.Password.Length < 6)
            {
                results.AddResult(new ValidationResult("Password must be at least 6 characters.", this, "Password", "Password", null));
            }
            else if (this.Password != this.ReenterPassword)
            {
                results.AddResult(new ValidationResult("The two passwords do not match.", this, "ReenterPassword", "ReenterPassword", null));
            }
        }

        [SelfValidation(Ruleset = Ruleset_UserRegister)]
        private void Validate_Role(ValidationResults results)
        {
            // RoleId is an int that defaults to 0. Any value of 0 or below counts as no selection.
            // The message key is "Role", not "RoleId".
            if (this.RoleId <= 0)
            {
                results.AddResult(new ValidationResult("Please select a role.", this, "Role", "Role", null));
            }
        }

        [SelfValidation(Ruleset = Ruleset_UserRegister)]
        [SelfValidation(Ruleset = Ruleset_UserAccount)]
        private void Validate_Organization(ValidationResults results)
        {
            // Both are optional; only their lengths are limited.
            if (this.OrganizationName != null && this.OrganizationName.Length > 100)
            {
                results.AddResult(new ValidationResult("Organization name cannot be more than 100 characters.", this, "OrganizationName", "OrganizationName", null));
            }
            // The provider id allows 50 characters, half the 100 allowed for the other text
            // fields.
            if (this.NationalProviderID != null && this.NationalProviderID.Length > 50)
            {
                results.AddResult(new ValidationResult("National provider ID cannot be more than 50 characters.", this, "NationalProviderID", "NationalProviderID", null));
            }
        }

        [SelfValidation(Ruleset = Ruleset_UserRegister)]
        private void Validate_AgreeTOS(ValidationResults results)
        {
            // Only registration checks this flag. SettingsUserAccount's ruleset leaves it out.
            if (!this.AgreeTOS)
            {
                results.AddResult(new ValidationResult("You must agree to the terms of service.", this, "AgreeTOS", "AgreeTOS", null));
            }
        }

        #endregion

        #region Sign in, sign out and the signed-in user

        /// <summary>
        /// Signs an Approved user in with the right password: records a session, sends its key
        /// back in the auth key cookie and fills the caller's context. Every attempt is audited.
        /// </summary>
        public Response_UserSignIn SignIn(Request_UserSignIn request, ServiceRequest userContext)
        {
            Response_UserSignIn response = new Response_UserSignIn();
            try
            {
                // ConvertToString makes the address safe to Trim and ToLower. The lowercased
                // address is used both for the lookup and for the audit text.
                string emailAddress = Helper.ConvertToString(request.EmailAddress).Trim().ToLower();
                UserDAL userDAL = new UserDAL();
                AuditBL auditBL = new AuditBL();
                DataSet user = userDAL.GetUserByEmailAddress(emailAddress);
                // The whole row is read once here. The later status check, FillUserContext and the
                // audit all reuse this same DataSet without another query.
                int userId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "Id"));
                string passwordSalt = Helper.GetDataSetFieldValue(user, "PasswordSalt");

                // A non-positive id, an empty salt or a wrong password all give the same message,
                // so the reply does not tell which part failed. Because || evaluates left to
                // right, HashPassword only runs once an id and a non-empty salt were found.
                if (userId <= 0 || passwordSalt == "" ||
                    Helper.GetDataSetFieldValue(user, "PasswordHash") != HashPassword(request.Password, passwordSalt))
                {
                    response.Status.OperationResult.Message = "Invalid email address or password.";
                    // The failure is audited with whatever id was read, which is 0 or less when no
                    // row matched.
                    auditBL.AddAudit(userId, Helper.AuditType.SignInFailure, string.Format("Sign in failed for {0}.", emailAddress));
                    return response;
                }

                // The password is checked before the status. A wrong password on an unapproved
                // account therefore gets the generic message, and only a right password reveals
                // the status. Field "UserStatus" lets the page tell this case apart.
                if (Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "Status")) != (int)Helper.UserStatus.Approved)
                {
                    response.Status.OperationResult.Field = "UserStatus";
                    response.Status.OperationResult.Message = string.Format("Your account cannot sign in yet (status: {0}).", Helper.GetDataSetFieldValue(user, "UserStatus"));
                    auditBL.AddAudit(userId, Helper.AuditType.SignInFailure, string.Format("Sign in refused for {0}: account not approved.", emailAddress));
                    return response;
                }

                // A fresh GUID string serves as the session key. The same value is stored by
                // AddNewSession and sent back in the auth key cookie.
                string sessionKey = Guid.NewGuid().ToString();
                using (TransactionScope ts = new TransactionScope())
                {
                    // The session row and the success audit commit together. If AddNewSession
                    // reports no rows, Complete is never called, the scope rolls back on dispose,
                    // and the status stays as the response set it.
                    if (userDAL.AddNewSession(sessionKey, userId, DateTime.Now) > 0)
                    {
                        auditBL.AddAudit(userId, Helper.AuditType.SignInSuccess, string.Format("{0} signed in.", emailAddress));
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }

                // Cookies and the context are set only after the scope has been disposed and
                // committed. This way the browser never holds a key whose session row was rolled
                // back.
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    Helper.SetCookie(AuthKeyCookie, sessionKey);
                    // The session cookie records the current browser session id next to the auth
                    // key. BaseAppPage can then compare the two to detect a new browser session.
                    Helper.SetCookie(SessionKeyCookie, Helper.GetSession(SessionKeyCookie));
                    this.FillUserContext(user, userContext);
                }
            }
            catch (Exception err)
            {
                // Every public method follows the same pattern: log through ErrorHandler, then
                // rethrow with "throw;" so the caller still sees the original exception and stack.
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Ends the session whose key the request's auth key cookie holds, and empties the
        /// caller's context.
        /// </summary>
        public Response_UserSignOut SignOut(Request_UserSignOut request, ServiceRequest userContext)
        {
            Response_UserSignOut response = new Response_UserSignOut();
            try
            {
                UserDAL userDAL = new UserDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    // The key is read from the auth key cookie, not taken from the request object.
                    // The audit row is written only when EndSession reports that a session row
                    // changed, and both commit together.
                    if (userDAL.EndSession(Helper.GetAuthKey(AuthKeyCookie), DateTime.Now) > 0)
                    {
                        // The audit uses the id from the context before it is cleared below. The
                        // clearing therefore has to stay after this scope.
                        new AuditBL().AddAudit(userContext.SignedInUserId, Helper.AuditType.SignOutSuccess, "Signed out.");
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }

                // These resets run whether or not a session row was ended. The caller's context is
                // signed out even when the key was unknown.
                Helper.SetCookie(SessionKeyCookie, "");
                userContext.SignedInUserId = 0;
                userContext.SignedInUserType = Helper.UserType.NA;
                userContext.userObject = null;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Fills the context with the user of the session the auth key names. An empty key, or a
        /// session that has ended, leaves the context empty.
        /// </summary>
        public void FindSignedInUser(string authKey, ServiceRequest userContext)
        {
            try
            {
                // When the key is empty or no row is found, nothing is written to the context.
                // Whatever the context held before is left as it was.
                if (!string.IsNullOrEmpty(authKey))
                {
                    UserDAL userDAL = new UserDAL();
                    // A session that has ended is expected to return no rows here. The row count
                    // is the only test applied.
                    DataSet user = userDAL.GetUserBySessionKey(authKey);
                    if (Helper.GetDataSetRowCount(user) > 0)
                    {
                        this.FillUserContext(user, userContext);
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
        }

        /// <summary>
        /// The user type is the role's name read as a Helper.UserType (Root, Admin, Basic...).
        /// </summary>
        private void FillUserContext(DataSet user, ServiceRequest userContext)
        {
            // SignIn and FindSignedInUser share this method, so both paths fill the same three
            // context fields in the same way.
            userContext.SignedInUserId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "Id"));
            // EnumParse is given the role's name text. A role name is mapped to the UserType
            // member with the same name.
            userContext.SignedInUserType = Helper.EnumParse<Helper.UserType>(Helper.GetDataSetFieldValue(user, "RoleName"));
            userContext.userObject = this.GetUserObject(user);
        }

        /// <summary>
        /// Copies the display and rights columns into a DTO_User. Password hash and salt are left
        /// out. GetUser uses the same mapping for the user it returns.
        /// </summary>
        private DTO_User GetUserObject(DataSet user)
        {
            DTO_User userObject = new DTO_User();
            userObject.FirstName = Helper.GetDataSetFieldValue(user, "FirstName");
            userObject.LastName = Helper.GetDataSetFieldValue(user, "LastName");
            userObject.EmailAddress = Helper.GetDataSetFieldValue(user, "EmailAddress");
            userObject.RoleId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "RoleId"));
            userObject.GroupId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "GroupId"));
            // The two rights flags are read with ConvertToBool. EditUser stores them as "Y"/"N",
            // and this is where those strings become bools.
            userObject.AllowPatientLookup = Helper.ConvertToBool(Helper.GetDataSetFieldValue(user, "AllowPatientLookup"));
            userObject.AllowDataExport = Helper.ConvertToBool(Helper.GetDataSetFieldValue(user, "AllowDataExport"));
            return userObject;
        }

        #endregion

        #region Registration

        /// <summary>
        /// Registers a new user (status Registered) and e-mails the link that confirms the address.
        /// An address already registered fails with Field "EmailAddressAlreadyRegistered" and that
        /// user's status.
        /// </summary>
        public Response_UserRegister Register(Request_UserRegister request)
        {
            Response_UserRegister response = new Response_UserRegister();
            try
            {
                // The request is copied into the properties because the validation framework
                // validates this object, not the request.
                this.FirstName = request.FirstName;
                this.LastName = request.LastName;
                this.EmailAddress = request.EmailAddress;
                this.Password = request.Password;
                this.ReenterPassword = request.ReenterPassword;
                this.RoleId = request.RoleId;
                this.OrganizationName = request.OrganizationName;
                this.NationalProviderID = request.NationalProviderID;
                this.AgreeTOS = request.AgreeTOS;

                // The UserRegister ruleset runs all seven registration checks together. Every
                // message is collected rather than stopping at the first failure.
                ValidationResults results = Microsoft.Practices.EnterpriseLibrary.Validation.Validation.Validate<UserBL>(this, Ruleset_UserRegister);
                if (results.IsValid)
                {
                    UserDAL userDAL = new UserDAL();
                    // The duplicate check uses the address as validated, before anything is
                    // written. A match stops registration and reports that user's current status,
                    // such as Registered or Approved.
                    DataSet user = userDAL.GetUserByEmailAddress(this.EmailAddress);
                    if (Helper.GetDataSetRowCount(user) > 0)
                    {
                        response.Status.OperationResult.Field = "EmailAddressAlreadyRegistered";
                        response.UserStatus = Helper.GetDataSetFieldValue(user, "UserStatus");
                    }
                    else
                    {
                        // The new user row and the invitation update share one scope. Either both
                        // commit or neither does.
                        using (TransactionScope ts = new TransactionScope())
                        {
                            userDAL.FirstName = this.FirstName;
                            userDAL.LastName = this.LastName;
                            userDAL.EmailAddress = this.EmailAddress;
                            // A new random salt is made for each user, and the hash is computed
                            // from it at once. Both go into the row, and SignIn later reads both
                            // back to verify.
                            userDAL.PasswordSalt = CreateSalt();
                            userDAL.PasswordHash = HashPassword(this.Password, userDAL.PasswordSalt);
                            userDAL.RoleId = this.RoleId;
                            userDAL.Status = (int)Helper.UserStatus.Registered;
                            userDAL.OrganizationName = this.OrganizationName;
                            userDAL.NationalProviderID = this.NationalProviderID;
                            // The bool is stored as "Y"/"N", the same way EditUser stores the
                            // rights flags.
                            userDAL.AgreeTOS = this.AgreeTOS ? "Y" : "N";
                            // The confirmation GUID is kept on userDAL so that, after commit, the
                            // e-mail below can put the same value in the link that
                            // ConfirmRegistration will look up.
                            userDAL.ConfirmGuid = Guid.NewGuid().ToString();
                            userDAL.CreatedOn = DateTime.Now;

                            // Only a positive return is taken as the row having been added.
                            // Otherwise the scope ends without Complete and nothing is kept.
                            if (userDAL.AddNewUser() > 0)
                            {
                                // An invitation to this address has now been answered.
                                new InviteDAL().UpdateInviteeStatus(this.EmailAddress, "Registered");
                                ts.Complete();
                                response.Status.OperationStatus = MessageStatus.StatusType.Success;
                                // UserStatus is set from a literal here. The duplicate path above
                                // reads it from the database instead.
                                response.UserStatus = "Registered";
                            }
                        }

                        // Sent once the scope is disposed and the new user committed.
                        if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                        {
                            // The result of sending is not checked. If sending is switched off or
                            // fails, registration still succeeds, and SendConfirmRegistration can
                            // send the link again.
                            this.SendConfirmRegistrationEmail(this.EmailAddress, this.FirstName + " " + this.LastName, userDAL.ConfirmGuid);
                        }
                    }
                }

                // Messages are filled on every path, whether validation failed, the address was a
                // duplicate or registration succeeded. On success the results are simply empty.
                response.Status.MessageResults = MessageResults.Populate<UserBL>(this, results);
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Sends the confirmation e-mail again to a user still Registered. Any other case fails
        /// with Field "SendConfirmRegistrationFailed" and the user's status ("" when the address
        /// is unknown).
        /// </summary>
        public Response_UserSendConfirmRegistration SendConfirmRegistration(Request_UserSendConfirmRegistration request)
        {
            Response_UserSendConfirmRegistration response = new Response_UserSendConfirmRegistration();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The address is trimmed and lowercased here, as in SignIn, before the lookup.
                DataSet user = userDAL.GetUserByEmailAddress(Helper.ConvertToString(request.EmailAddress).Trim().ToLower());
                // The status is put into the response before the check, so a failure also tells
                // the page which status blocked it.
                response.UserStatus = Helper.GetDataSetFieldValue(user, "UserStatus");

                // Because && short-circuits, no e-mail is sent unless the status is Registered.
                // Success then depends on SendUserEmail returning true, so with sending switched
                // off this method fails even for a Registered user.
                if (response.UserStatus == "Registered" &&
                    this.SendConfirmRegistrationEmail(Helper.GetDataSetFieldValue(user, "EmailAddress"),
                        Helper.GetDataSetFieldValue(user, "FirstName") + " " + Helper.GetDataSetFieldValue(user, "LastName"),
                        Helper.GetDataSetFieldValue(user, "ConfirmGuid")))
                {
                    response.Status.OperationStatus = MessageStatus.StatusType.Success;
                }
                else
                {
                    // One Field value covers every failure: unknown address, wrong status, and a
                    // send that failed or was switched off.
                    response.Status.OperationResult.Field = "SendConfirmRegistrationFailed";
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// The link in the confirmation e-mail: a Registered user becomes Confirmed and waits for
        /// an administrator's approval.
        /// </summary>
        public Response_UserConfirmRegistration ConfirmRegistration(Request_UserConfirmRegistration request)
        {
            Response_UserConfirmRegistration response = new Response_UserConfirmRegistration();
            try
            {
                UserDAL userDAL = new UserDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    // The DAL is given both the from-status and the to-status. Only an update
                    // count of exactly 1 is committed, so 0 rows, or more than one, leaves the
                    // scope uncompleted and rolls back.
                    if (userDAL.ConfirmRegistration(request.ConfirmGuid, (int)Helper.UserStatus.Registered, (int)Helper.UserStatus.Confirmed) == 1)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Returns the SendUserEmail result unchanged, and SendConfirmRegistration relies on that
        /// return value.
        /// </summary>
        private bool SendConfirmRegistrationEmail(string emailAddress, string fullName, string confirmGuid)
        {
            // The base URL comes from the ApplicationFullURL setting. The GUID is the only
            // variable part of the link.
            string confirmUrl = string.Format("{0}/account/confirm-registration.aspx?id={1}",
                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL), confirmGuid);
            // The URL is HTML-encoded before it is put into the anchor, because SendUserEmail
            // inserts the message into the body as it is.
            return SendUserEmail(emailAddress, fullName, "ValtaTo - Confirm Registration",
                string.Format("Thank you for registering with ValtaTo. Please confirm your email address by opening this link: <a href=\"{0}\">{0}</a>",
                    Helper.Encode(confirmUrl, Helper.EncodeType.HTMLEncode)));
        }

        #endregion

        #region Password reset

        /// <summary>
        /// E-mails a known user the link that lets them set a new password; an invalid address
        /// gets its message under the key EmailAddress.
        /// </summary>
        public Response_UserInitiateResetPassword InitiateResetPassword(Request_UserInitiateResetPassword request)
        {
            Response_UserInitiateResetPassword response = new Response_UserInitiateResetPassword();
            try
            {
                this.EmailAddress = Helper.ConvertToString(request.EmailAddress).Trim().ToLower();
                // The ResetPassword ruleset runs only the e-mail checks. Their messages are stored
                // under "EmailAddress" in the response.
                response.Status.MessageResults = MessageResults.Populate<UserBL>(this,
                    Microsoft.Practices.EnterpriseLibrary.Validation.Validation.Validate<UserBL>(this, Ruleset_ResetPassword));
                UserDAL userDAL = new UserDAL();
                DataSet user = userDAL.GetUserByEmailAddress(this.EmailAddress);
                int userId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "Id"));
                // A new GUID is made on every call. Storing it replaces any earlier reset GUID
                // held for the user, so only the latest link matches.
                string resetGuid = Guid.NewGuid().ToString();

                using (TransactionScope ts = new TransactionScope())
                {
                    // Because && short-circuits, UpdateResetGuid is never called for a
                    // non-positive id. An unknown address therefore ends with no write and no
                    // success.
                    if (userId > 0 && userDAL.UpdateResetGuid(userId, resetGuid) == 1)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }

                // Success reflects only that the GUID was stored. The SendUserEmail result is
                // ignored, so a mail that was switched off or failed still counts as success.
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                {
                    string resetUrl = string.Format("{0}/account/reset-password.aspx?id={1}",
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL), resetGuid);
                    // The address used for sending is the stored one from the row, not the
                    // normalized input.
                    SendUserEmail(Helper.GetDataSetFieldValue(user, "EmailAddress"),
                        Helper.GetDataSetFieldValue(user, "FirstName") + " " + Helper.GetDataSetFieldValue(user, "LastName"),
                        "ValtaTo - Reset Password",
                        string.Format("To set a new password for ValtaTo, open this link: <a href=\"{0}\">{0}</a>",
                            Helper.Encode(resetUrl, Helper.EncodeType.HTMLEncode)));
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Success when the reset link is one a user was sent and has not used yet.
        /// </summary>
        public Response_UserVerifyResetPassword VerifyResetPassword(Request_UserVerifyResetPassword request)
        {
            Response_UserVerifyResetPassword response = new Response_UserVerifyResetPassword();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The empty check short-circuits, so a null or empty GUID never reaches the
                // database. Success needs at least one user row returned for the GUID.
                if (!string.IsNullOrEmpty(request.ResetGuid) && Helper.GetDataSetRowCount(userDAL.GetUserByResetGuid(request.ResetGuid)) > 0)
                {
                    response.Status.OperationStatus = MessageStatus.StatusType.Success;
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Sets the new password of the user the reset link belongs to; the link is used up.
        /// </summary>
        public Response_UserSetNewPassword SetNewPassword(Request_UserSetNewPassword request, ServiceRequest userContext)
        {
            Response_UserSetNewPassword response = new Response_UserSetNewPassword();
            try
            {
                UserDAL userDAL = new UserDAL();
                // An empty GUID skips the lookup and passes a null DataSet, so ChangePassword is
                // left with no usable user id.
                DataSet user = string.IsNullOrEmpty(request.ResetGuid) ? null : userDAL.GetUserByResetGuid(request.ResetGuid);
                // ChangePassword writes the status and messages straight into this response, which
                // is returned as it is.
                this.ChangePassword(user, request.Password, request.ReenterPassword, response);
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region Passwords

        /// <summary>
        /// An administrator sets the password of the user with the given e-mail address.
        /// </summary>
        public Response_ChangeUserPassword ChangeUserPassword(Request_ChangeUserPassword request, ServiceRequest userContext)
        {
            Response_ChangeUserPassword response = new Response_ChangeUserPassword();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The address is normalized the same way SignIn does it. ChangePassword then
                // decides success from the id it finds.
                DataSet user = userDAL.GetUserByEmailAddress(Helper.ConvertToString(request.EmailAddress).Trim().ToLower());
                this.ChangePassword(user, request.Password, request.ReenterPassword, response);
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// The signed-in user changes their own password, giving the current one first.
        /// </summary>
        public Response_SettingsChangePassword SettingsChangePassword(Request_SettingsChangePassword request, ServiceRequest userContext)
        {
            Response_SettingsChangePassword response = new Response_SettingsChangePassword();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The user is the signed-in one from the context. The request carries no user id
                // for this operation.
                DataSet user = userDAL.GetUser(userContext.SignedInUserId);
                string passwordSalt = Helper.GetDataSetFieldValue(user, "PasswordSalt");

                // The current password is checked with the same hash as SignIn. The empty-salt
                // test comes first, so HashPassword is never reached with an empty salt.
                if (passwordSalt == "" || Helper.GetDataSetFieldValue(user, "PasswordHash") != HashPassword(request.CurrentPassword, passwordSalt))
                {
                    // A wrong current password returns before ChangePassword runs. No
                    // password-rule messages are produced in that case.
                    response.Status.OperationResult.Field = "CurrentPassword";
                    response.Status.OperationResult.Message = "The current password is not correct.";
                    return response;
                }

                // The same DataSet is passed on, so the id checked above is the id whose password
                // changes.
                this.ChangePassword(user, request.Password, request.ReenterPassword, response);
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Validates the new password (keys Password, ReenterPassword) and stores it, salted and
        /// hashed, for the one user in the data set; no user leaves the status at Failure.
        /// </summary>
        private void ChangePassword(DataSet user, string password, string reenterPassword, ServiceResponse response)
        {
            // Only the two password properties are set, because the Password ruleset reads nothing
            // else.
            this.Password = password;
            this.ReenterPassword = reenterPassword;
            ValidationResults results = Microsoft.Practices.EnterpriseLibrary.Validation.Validation.Validate<UserBL>(this, Ruleset_Password);
            // This id is read even when validation fails. The write below needs both a valid
            // password pair and a positive id.
            int userId = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "Id"));

            if (results.IsValid && userId > 0)
            {
                UserDAL userDAL = new UserDAL();
                // Each change makes a new salt. The old salt and hash are both replaced in the
                // single UpdatePassword call.
                string passwordSalt = CreateSalt();
                using (TransactionScope ts = new TransactionScope())
                {
                    // The hash is computed with the salt just made, and both go in together. An
                    // update count other than 1 leaves the scope uncompleted, so nothing is kept.
                    if (userDAL.UpdatePassword(userId, HashPassword(password, passwordSalt), passwordSalt) == 1)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }
            }

            // Validation messages are filled even when the write was skipped. A missing user
            // therefore gives no message, only a status that is not Success.
            response.Status.MessageResults = MessageResults.Populate<UserBL>(this, results);
        }

        /// <summary>
        /// Sixteen random bytes from the cryptographic generator are returned as Base64, which is
        /// always 24 characters for 16 bytes.
        /// </summary>
        private static string CreateSalt()
        {
            byte[] salt = new byte[16];
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(salt);
            }
            return Convert.ToBase64String(salt);
        }

        /// <summary>
        /// PBKDF2 (10000 rounds) of the password with the user's salt, in Base64.
        /// </summary>
        private static string HashPassword(string password, string passwordSalt)
        {
            // The iteration count and the output length must stay 10000 and 32. Any change makes
            // every stored hash stop matching. A null password is hashed as "", and the salt must
            // be valid Base64 or FromBase64String throws.
            using (Rfc2898DeriveBytes hash = new Rfc2898DeriveBytes(password ?? "", Convert.FromBase64String(passwordSalt), 10000))
            {
                // 32 bytes encode to 44 Base64 characters. That is the string compared against the
                // stored PasswordHash.
                return Convert.ToBase64String(hash.GetBytes(32));
            }
        }

        #endregion

        #region Users

        /// <summary>
        /// Returns the DTO for request.OtherUserId through the same mapping FillUserContext uses.
        /// No row leaves the status at whatever the response set, and UserObject stays unset.
        /// </summary>
        public Response_GetUserData GetUser(Request_GetUserData request, ServiceRequest userContext)
        {
            Response_GetUserData response = new Response_GetUserData();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The id comes from the request, not the context, so any user id can be asked for
                // here.
                DataSet user = userDAL.GetUser(request.OtherUserId);
                if (Helper.GetDataSetRowCount(user) > 0)
                {
                    response.UserObject = this.GetUserObject(user);
                    response.Status.OperationStatus = MessageStatus.StatusType.Success;
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Every user whatever the status (Id, names, EmailAddress, RoleId, GroupId, Status), so
        /// that names can be shown for any user id met in the data.
        /// </summary>
        public Response_GetAllUsers GetAllUsers(Request_GetAllUsers request, ServiceRequest userContext)
        {
            Response_GetAllUsers response = new Response_GetAllUsers();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The DataSet is passed straight through without any filtering in this method.
                response.Users = userDAL.GetAllUsers();
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// The users in the named status (a Helper.UserStatus name, e.g. "Pending").
        /// </summary>
        public Response_GetUsers_UserStatus GetUsers_UserStatus(Request_GetUsers_UserStatus request, ServiceRequest userContext)
        {
            Response_GetUsers_UserStatus response = new Response_GetUsers_UserStatus();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The status name is parsed into the enum and then cast to its int value for the
                // query. EnumParse has to accept the name, or the exception reaches the catch and
                // is rethrown.
                response.Users = userDAL.GetUsersByStatus((int)Helper.EnumParse<Helper.UserStatus>(request.UserStatus));
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// The other approved users, each with the ShareType they hold the dashboard by (empty
        /// when it is not shared with them).
        /// </summary>
        public Response_GetUsers_Share GetUsers_Share(Request_GetUsers_Share request, ServiceRequest userContext)
        {
            Response_GetUsers_Share response = new Response_GetUsers_Share();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The signed-in id and the Approved status value are passed along with the
                // dashboard id, and the DAL does the filtering.
                response.Users = userDAL.GetUsers_Share(request.DashBoardId, userContext.SignedInUserId, (int)Helper.UserStatus.Approved);
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// The fields users can be given attribute values for, the values each field takes, and
        /// the values the user (the signed-in one unless UserId is given) has saved.
        /// </summary>
        public Response_GetUserAttributes GetUserAttributes(Request_GetUserAttributes request, ServiceRequest userContext)
        {
            Response_GetUserAttributes response = new Response_GetUserAttributes();
            try
            {
                MetaDataBL metaDataBL = new MetaDataBL();
                // The attribute field list is fetched first. If it fails, an empty response is
                // returned at once, and its status is left as it was set on construction.
                Response_GetMetaDataUserAttributesList responseFields = metaDataBL.GetMetaDataUserAttributesList(new Request_GetMetaDataUserAttributesList());
                if (responseFields.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    return response;
                }

                List<DTO_GetUserAttributesValues> valueLists = new List<DTO_GetUserAttributesValues>();
                List<DTO_UserAttribute> savedAttributes = new List<DTO_UserAttribute>();
                // A UserId of 0 or below falls back to the signed-in user. The saved attributes
                // and the provider id below both use this one id.
                int userId = request.UserId > 0 ? request.UserId : userContext.SignedInUserId;
                // The loop makes two lookups per field: the field's value list and the user's
                // saved value. N fields therefore mean N value-list calls and N attribute reads.
                foreach (DTO_MetaData metaData in responseFields.MetaDataList)
                {
                    Request_GetMetaDataValueList requestValues = new Request_GetMetaDataValueList();
                    requestValues.MetaDataId = metaData.FieldKey;
                    // An empty filter text asks for the field's whole value list.
                    requestValues.FilterValueText = string.Empty;

                    DTO_GetUserAttributesValues values = new DTO_GetUserAttributesValues();
                    values.MetaDataId = metaData.FieldKey;
                    values.ValueList = metaDataBL.GetValueList(requestValues).ValueList;
                    valueLists.Add(values);

                    DDTO_MetaDataUserAttribute savedAttribute = new MetaDataDAL().GetMetaDataUserAttribute(metaData.FieldKey, userId);
                    // Fields the user has no saved value for are skipped. UserSavedAttributes can
                    // therefore be shorter than the field list.
                    if (savedAttribute != null)
                    {
                        savedAttributes.Add(new DTO_UserAttribute() { MetaDataId = savedAttribute.MetaDataId, FilterValue = savedAttribute.FilterValue });
                    }
                }

                response.UserAttributesFieldList = responseFields.MetaDataList;
                response.UserAttributesValueList = valueLists;
                response.UserSavedAttributes = savedAttributes;
                string providerId = Helper.GetDataSetFieldValue(new UserDAL().GetUser(userId), "ProviderId");
                // An empty ProviderId becomes -1. For example, no provider gives -1, and "12"
                // gives 12.
                response.ProviderId = string.IsNullOrEmpty(providerId) ? -1 : Helper.ConvertToInt32(providerId);
                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        public Response_RejectUser RejectUser(Request_RejectUser request, ServiceRequest userContext)
        {
            Response_RejectUser response = new Response_RejectUser();
            try
            {
                UserDAL userDAL = new UserDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    // Only an update count of exactly 1 is committed and reported as success. Any
                    // other count rolls back.
                    if (userDAL.UpdateStatus(request.UserId, (int)Helper.UserStatus.Rejected) == 1)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// An administrator saves a user's role, group, organization, rights and, when
        /// UserNewStatus is given (e.g. Approved), the status. A new role drops the dashboards
        /// the user held by the old one. A user newly approved is e-mailed, with the comment.
        /// </summary>
        public Response_EditUser EditUser(Request_EditUser request, ServiceRequest userContext)
        {
            Response_EditUser response = new Response_EditUser();
            try
            {
                UserDAL userDAL = new UserDAL();
                // The user is read before the edit. Later steps compare against this old row to
                // spot a role change and a newly approved status.
                DataSet user = userDAL.GetUser(request.UserId);
                if (Helper.GetDataSetRowCount(user) <= 0)
                {
                    // An unknown id returns at once, before any scope is opened.
                    return response;
                }

                using (TransactionScope ts = new TransactionScope())
                {
                    userDAL.Id = request.UserId;
                    userDAL.RoleId = request.RoleId;
                    userDAL.GroupId = request.GroupId;
                    // A UserNewStatus of 0 or below keeps the stored status. For example, 0 with a
                    // stored Confirmed status writes Confirmed again.
                    userDAL.Status = request.UserNewStatus > 0 ? request.UserNewStatus : Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "Status"));
                    userDAL.OrganizationName = request.OrganizationName;
                    userDAL.NationalProviderID = request.NationalProviderID;
                    // The rights bools are stored as "Y"/"N". GetUserObject reads them back with
                    // ConvertToBool.
                    userDAL.AllowPatientLookup = request.AllowPatientLookup ? "Y" : "N";
                    userDAL.AllowDataExport = request.AllowDataExport ? "Y" : "N";

                    if (userDAL.EditUser() == 1)
                    {
                        // The new role is compared with the role in the old row. Only a real
                        // change removes the user's ByRole dashboard shares, and that removal is
                        // inside the same scope as the edit.
                        if (request.RoleId != Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "RoleId")))
                        {
                            new UserDashBoardDAL().DeleteUserDashBoard_ShareType(request.UserId, Helper.DashBoardShareType.ByRole.ToString());
                        }
                        // A null Attributes leaves the provider id and the saved attributes
                        // untouched. A non-null value, even an empty one, replaces them all.
                        if (request.Attributes != null)
                        {
                            // Each attribute's FilterValue holds its chosen values joined with commas, as a visual unit's filter does
                            userDAL.UpdateProviderId(request.UserId, request.ProviderId);
                            // All saved attributes are deleted before the new ones are added, so
                            // the request's set becomes the whole set rather than being merged in.
                            userDAL.DeleteUserAttributes(request.UserId);
                            MetaDataDAL metaDataDAL = new MetaDataDAL();
                            foreach (KeyValuePair<int, List<int>> attribute in request.Attributes)
                            {
                                // Each value id is looked up, ids with no value are dropped, and
                                // the rest are joined with commas. For example, ids [10, 11, 99]
                                // with values "A" and "B" and no value for 99 give "A,B".
                                userDAL.AddUserAttribute(request.UserId, attribute.Key,
                                    string.Join(",", attribute.Value.Select(id => metaDataDAL.GetMetaDataValue(id)).Where(v => v != null).Select(v => v.Value)));
                            }
                        }
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }

                // The e-mail goes out only after the commit, and only when the request sets
                // Approved while the old row's status was something else. Approving an already
                // approved user sends nothing.
                if (response.Status.OperationStatus == MessageStatus.StatusType.Success && request.UserNewStatus == (int)Helper.UserStatus.Approved
                    && Helper.ConvertToInt32(Helper.GetDataSetFieldValue(user, "Status")) != (int)Helper.UserStatus.Approved)
                {
                    string signInUrl = string.Format("{0}/account/signin.aspx", Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));
                    // Both the URL and the optional comment are HTML-encoded, because
                    // SendUserEmail inserts the message as it is. The comment follows two line
                    // breaks only when it is present.
                    SendUserEmail(Helper.GetDataSetFieldValue(user, "EmailAddress"),
                        Helper.GetDataSetFieldValue(user, "FirstName") + " " + Helper.GetDataSetFieldValue(user, "LastName"),
                        "ValtaTo - Registration Approved",
                        string.Format("Your registration with ValtaTo has been approved. You can sign in here: <a href=\"{0}\">{0}</a>{1}",
                            Helper.Encode(signInUrl, Helper.EncodeType.HTMLEncode),
                            string.IsNullOrEmpty(request.Comment) ? "" : "<br /><br />" + Helper.Encode(request.Comment, Helper.EncodeType.HTMLEncode)));
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// The user stays on record with status Deleted (so names still show in the data), and
        /// loses every dashboard link.
        /// </summary>
        public Response_DeleteUser DeleteUser(Request_DeleteUser request, ServiceRequest userContext)
        {
            Response_DeleteUser response = new Response_DeleteUser();
            try
            {
                UserDAL userDAL = new UserDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    // Only an update count of exactly 1 is committed. The status change and the
                    // removal of the user's dashboard links then commit together or not at all.
                    if (userDAL.UpdateStatus(request.UserId, (int)Helper.UserStatus.Deleted) == 1)
                    {
                        // Dashboard links are removed only after the status update affected
                        // exactly one row, and inside the same scope.
                        new UserDashBoardDAL().DeleteUserDashBoard_User(request.UserId);
                        ts.Complete();
                        response.Status.OperationStatus = MessageStatus.StatusType.Success;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        /// <summary>
        /// The signed-in user saves their own names and organization.
        /// </summary>
        public Response_SettingsUserAccount SettingsUserAccount(Request_SettingsUserAccount request, ServiceRequest userContext)
        {
            Response_SettingsUserAccount response = new Response_SettingsUserAccount();
            try
            {
                // The e-mail and password properties are left untouched, because the UserAccount
                // ruleset does not check them.
                this.FirstName = request.FirstName;
                this.LastName = request.LastName;
                this.OrganizationName = request.OrganizationName;
                this.NationalProviderID = request.NationalProviderID;

                ValidationResults results = Microsoft.Practices.EnterpriseLibrary.Validation.Validation.Validate<UserBL>(this, Ruleset_UserAccount);
                if (results.IsValid)
                {
                    UserDAL userDAL = new UserDAL();
                    using (TransactionScope ts = new TransactionScope())
                    {
                        // The id comes from the context, so the signed-in user can only change
                        // their own row. An update count other than 1 rolls back.
                        if (userDAL.UpdateUserAccount(userContext.SignedInUserId, this.FirstName, this.LastName, this.OrganizationName, this.NationalProviderID) == 1)
                        {
                            ts.Complete();
                            response.Status.OperationStatus = MessageStatus.StatusType.Success;
                        }
                    }
                }

                // The validation messages go back on every path, just as in Register.
                response.Status.MessageResults = MessageResults.Populate<UserBL>(this, results);
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region SendUserEmail

        /// <summary>
        /// Sends one e-mail to a user through the SMTP server the settings name, in the same frame
        /// as the contact support e-mail. Returns false when sending is switched off or fails.
        /// </summary>
        internal static bool SendUserEmail(string emailAddress, string fullName, string subject, string message)
        {
            // Stays false until Send returns. Every early return and every exception therefore
            // reports false.
            bool bResult = false;
            try
            {
                // If send emails are disabled, just return
                if (!Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpSendEmail)))
                {
                    // With sending switched off in the settings, nothing is built or sent. Callers
                    // that test the result, such as SendConfirmRegistration, then report failure.
                    return bResult;
                }

                StringBuilder strBody = new StringBuilder();
                strBody.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
                strBody.Append("<html>");
                strBody.Append("<head>");
                strBody.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
                // The subject and the full name are HTML-encoded here. The message is not, so
                // callers encode any user text they put into it.
                strBody.AppendFormat("<title>{0}</title>", Helper.Encode(subject, Helper.EncodeType.HTMLEncode));
                strBody.Append("</head>");
                strBody.Append("<body>");
                strBody.Append("<div style=\"border: solid 1px #C0E0F9; width: 600px; font-size: 14px; font-family: Helvetica, Arial, 'Lucida Sans'\">");
                strBody.Append("<div style=\"padding: 10px;\">");
                strBody.Append("<div style=\"font-size: 18px; color: #1F75CC; font-weight: bold; border-bottom: dotted 1px #BBC0F0; padding-bottom: 8px;\">");
                strBody.Append(Helper.Encode(subject, Helper.EncodeType.HTMLEncode));
                strBody.Append("</div>");
                strBody.AppendFormat("<p style=\"line-height: 18px; padding: 8px 0 8px 0; margin: 0;\">Dear {0},</p>", Helper.Encode(fullName, Helper.EncodeType.HTMLEncode));
                // The message is inserted raw so that callers can include links. Every current
                // caller encodes its URL and comment first.
                strBody.AppendFormat("<p style=\"line-height: 18px; padding: 8px 0 8px 0; margin: 0;\">{0}</p>", message);
                strBody.Append("<p style=\"font-size: 12px; color: #706666; margin-bottom: 0;\">");
                strBody.Append("Note: This email was automatically generated. Please do not respond to this email address.");
                strBody.Append("</p>");
                strBody.Append("</div>");
                strBody.Append("</div>");
                strBody.Append("</body>");
                strBody.Append("</html>");

                SendEmail sendEmail = new SendEmail();
                sendEmail.SmtpServerName = Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerName);
                // A port setting that is not a number throws here. The catch below turns that into
                // a false return.
                sendEmail.SmtpServerPort = Convert.ToInt32(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerPort));
                sendEmail.AppSmtpClient.Credentials = new NetworkCredential(
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerAuthUserName),    // SMTP user name
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerAuthUserPassword));   // SMTP user password
                sendEmail.AppSmtpClient.EnableSsl = Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerEnableSSL));

                sendEmail.FromEmailAddress = new MailAddress(
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpFromEmailAddress),
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpFromEmailLabel));

                // When development testing is on, the email goes to the test address instead of
                // the user's.
                if (Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpUseTestAccount)))
                {
                    sendEmail.ToEmailAddress = new MailAddress(
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpTestEmailAddress),
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpTestEmailLabel));
                }
                else
                {
                    // The display name is the full name passed in, which callers build as first
                    // name and last name joined by a space.
                    sendEmail.ToEmailAddress = new MailAddress(emailAddress, fullName);
                }

                sendEmail.Subject = subject;
                sendEmail.Body = strBody.ToString();
                sendEmail.Send();
                // Reached only when Send did not throw.
                bResult = true;
            }
            catch (Exception err)
            {
                // Logged but not rethrown, so the method returns false.
                ErrorHandler.Instance.AppHandleError(err);
            }
            // Returns true only on a completed Send. Disabled sending, a bad setting or a send
            // error all return false.
            return bResult;
        }

        #endregion
    }
}
