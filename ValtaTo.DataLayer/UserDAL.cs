/*
 * Runs the SQL for users, their attributes and their sign-in sessions, opening the default
 * Enterprise Library database on each call. AddNewUser and EditUser read the instance properties,
 * while every other method takes its values as arguments. The single-user lookups all start from
 * UserColumns, so each returns the same columns. Registration moves a user between statuses
 * through ConfirmGuid. A password reset is set by UpdateResetGuid, found by GetUserByResetGuid and
 * cleared by UpdatePassword. A session is added by AddNewSession, resolved by GetUserBySessionKey
 * while it is open, and closed by EndSession.
 */
using System;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    /// <summary>
    /// Contains all the database calls which are related to Users and their sign-in sessions.
    /// The properties carry one user for AddNewUser and EditUser.
    /// </summary>
    public class UserDAL
    {
        #region Private Fields
        /// <summary>
        /// AddNewUser writes the new identity here, and EditUser reads it as the row to update.
        /// </summary>
        private int id;
        private string firstName;
        private string lastName;
        private string emailAddress;
        private string passwordHash;
        private string passwordSalt;
        private int roleId;
        private int groupId;
        /// <summary>
        /// An id in the UserStatus table; UserColumns joins U.Status to S.Id to return its name.
        /// </summary>
        private int status;
        private string organizationName;
        private string nationalProviderID;
        private string agreeTOS;
        private string allowPatientLookup;
        private string allowDataExport;
        private string confirmGuid;
        private DateTime createdOn;
        #endregion Private Fields

        #region Public Properties
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }
        }
        public string EmailAddress
        {
            get { return emailAddress; }
            set { emailAddress = value; }
        }
        public string PasswordHash
        {
            get { return passwordHash; }
            set { passwordHash = value; }
        }
        public string PasswordSalt
        {
            get { return passwordSalt; }
            set { passwordSalt = value; }
        }
        public int RoleId
        {
            get { return roleId; }
            set { roleId = value; }
        }
        public int GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }
        public int Status
        {
            get { return status; }
            set { status = value; }
        }
        public string OrganizationName
        {
            get { return organizationName; }
            set { organizationName = value; }
        }
        public string NationalProviderID
        {
            get { return nationalProviderID; }
            set { nationalProviderID = value; }
        }
        public string AgreeTOS
        {
            get { return agreeTOS; }
            set { agreeTOS = value; }
        }
        public string AllowPatientLookup
        {
            get { return allowPatientLookup; }
            set { allowPatientLookup = value; }
        }
        public string AllowDataExport
        {
            get { return allowDataExport; }
            set { allowDataExport = value; }
        }
        public string ConfirmGuid
        {
            get { return confirmGuid; }
            set { confirmGuid = value; }
        }
        public DateTime CreatedOn
        {
            get { return createdOn; }
            set { createdOn = value; }
        }
        #endregion Public Properties

        // The columns every single-user lookup returns; UserStatus and RoleName are names.
        private const string UserColumns = @"SELECT U.Id, U.FirstName, U.LastName, U.EmailAddress, U.RoleId, U.GroupId, 
							U.AllowPatientLookup, U.AllowDataExport, U.PasswordHash, U.PasswordSalt, U.ConfirmGuid, 
							U.Status, S.Name AS UserStatus, R.Name AS RoleName, U.ProviderId 
							FROM Users U INNER JOIN UserStatus S ON U.Status = S.Id 
							LEFT JOIN Roles R ON U.RoleId = R.Id ";

        #region Define methods
        /// <summary>
        /// Inserts from the properties. The new identity is stored in Id and also returned, so the
        /// same instance can go straight to EditUser. AllowPatientLookup and AllowDataExport are
        /// not part of this insert; EditUser sets them.
        /// </summary>
        public int AddNewUser()
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = @"INSERT INTO Users (FirstName, LastName, EmailAddress, PasswordHash, PasswordSalt, RoleId, GroupId, 
							Status, OrganizationName, NationalProviderID, AgreeTOS, ConfirmGuid, CreatedOn) 
							VALUES (@FirstName, @LastName, @EmailAddress, @PasswordHash, @PasswordSalt, @RoleId, @GroupId, 
							@Status, @OrganizationName, @NationalProviderID, @AgreeTOS, @ConfirmGuid, @CreatedOn); " + HelperDAL.ScopeIdentitySql();
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@FirstName", DbType.String, this.FirstName);
            db.AddInParameter(dbCommand, "@LastName", DbType.String, this.LastName);
            db.AddInParameter(dbCommand, "@EmailAddress", DbType.String, this.EmailAddress);
            db.AddInParameter(dbCommand, "@PasswordHash", DbType.String, this.PasswordHash);
            db.AddInParameter(dbCommand, "@PasswordSalt", DbType.String, this.PasswordSalt);
            db.AddInParameter(dbCommand, "@RoleId", DbType.Int32, this.RoleId);
            db.AddInParameter(dbCommand, "@GroupId", DbType.Int32, this.GroupId);
            db.AddInParameter(dbCommand, "@Status", DbType.Int32, this.Status);
            db.AddInParameter(dbCommand, "@OrganizationName", DbType.String, this.OrganizationName);
            db.AddInParameter(dbCommand, "@NationalProviderID", DbType.String, this.NationalProviderID);
            db.AddInParameter(dbCommand, "@AgreeTOS", DbType.String, this.AgreeTOS);
            db.AddInParameter(dbCommand, "@ConfirmGuid", DbType.String, this.ConfirmGuid);
            db.AddInParameter(dbCommand, "@CreatedOn", DbType.DateTime, this.CreatedOn);
            // The cast succeeds only if the identity query yields an Int32, just as in
            // AddContactSupport.
            this.Id = (int)db.ExecuteScalar(dbCommand);
            return this.Id;
        }

        /// <summary>
        /// Saves what an administrator may change; the names and the password are left alone.
        /// </summary>
        public int EditUser()
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = @"UPDATE Users SET RoleId = @RoleId, GroupId = @GroupId, Status = @Status, 
							OrganizationName = @OrganizationName, NationalProviderID = @NationalProviderID, 
							AllowPatientLookup = @AllowPatientLookup, AllowDataExport = @AllowDataExport 
							WHERE Id = @Id ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@RoleId", DbType.Int32, this.RoleId);
            db.AddInParameter(dbCommand, "@GroupId", DbType.Int32, this.GroupId);
            db.AddInParameter(dbCommand, "@Status", DbType.Int32, this.Status);
            db.AddInParameter(dbCommand, "@OrganizationName", DbType.String, this.OrganizationName);
            db.AddInParameter(dbCommand, "@NationalProviderID", DbType.String, this.NationalProviderID);
            db.AddInParameter(dbCommand, "@AllowPatientLookup", DbType.String, this.AllowPatientLookup);
            db.AddInParameter(dbCommand, "@AllowDataExport", DbType.String, this.AllowDataExport);
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, this.Id);
            // Returns 0 when no user has this Id, so a caller can tell an unknown user from a
            // saved one.
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// The user's own account fields. Role, group, status, password and the access switches
        /// stay as they are.
        /// </summary>
        public int UpdateUserAccount(int userId, string firstName, string lastName, string organizationName, string nationalProviderID)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = @"UPDATE Users SET FirstName = @FirstName, LastName = @LastName, 
							OrganizationName = @OrganizationName, NationalProviderID = @NationalProviderID 
							WHERE Id = @Id ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@FirstName", DbType.String, firstName);
            db.AddInParameter(dbCommand, "@LastName", DbType.String, lastName);
            db.AddInParameter(dbCommand, "@OrganizationName", DbType.String, organizationName);
            db.AddInParameter(dbCommand, "@NationalProviderID", DbType.String, nationalProviderID);
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, userId);
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Sets the status whatever the current one is, unlike ConfirmRegistration, which changes
        /// it only from an expected status.
        /// </summary>
        public int UpdateStatus(int userId, int status)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "UPDATE Users SET Status = @Status WHERE Id = @Id ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@Status", DbType.Int32, status);
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, userId);
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Links the user to a provider; -1 stores none.
        /// </summary>
        public int UpdateProviderId(int userId, int providerId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "UPDATE Users SET ProviderId = @ProviderId WHERE Id = @Id ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            // -1 becomes null so that no provider is stored. The (object) cast gives both branches
            // of the conditional a common type.
            db.AddInParameter(dbCommand, "@ProviderId", DbType.Int32, providerId == -1 ? null : (object)providerId);
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, userId);
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Returns the number of rows removed; a user with no attributes gives 0, which is not an
        /// error.
        /// </summary>
        public int DeleteUserAttributes(int userId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "DELETE FROM UserAttribute WHERE UserId = @UserId ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Adds one row and does not look for an existing one, so the same MetaDataId given twice
        /// makes two rows unless the table itself forbids it.
        /// </summary>
        public int AddUserAttribute(int userId, int metaDataId, string filterValue)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "INSERT INTO UserAttribute (UserId, MetaDataId, FilterValue) VALUES (@UserId, @MetaDataId, @FilterValue) ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            db.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);
            db.AddInParameter(dbCommand, "@FilterValue", DbType.String, filterValue);
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Moves the user holding the confirm guid from one status to the next; 0 when no user
        /// holds it in that status.
        /// </summary>
        public int ConfirmRegistration(string confirmGuid, int fromStatus, int toStatus)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // The Status = @FromStatus check makes confirmation work once. After the first call
            // the user holds toStatus, so a repeat with the same guid returns 0. An unknown guid
            // also returns 0.
            string sqlCommand = "UPDATE Users SET Status = @ToStatus WHERE ConfirmGuid = @ConfirmGuid AND Status = @FromStatus ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@ToStatus", DbType.Int32, toStatus);
            db.AddInParameter(dbCommand, "@ConfirmGuid", DbType.String, confirmGuid);
            db.AddInParameter(dbCommand, "@FromStatus", DbType.Int32, fromStatus);
            return db.ExecuteNonQuery(dbCommand);
        }

        public int UpdateResetGuid(int userId, string resetGuid)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // The column holds one guid per user, so a new reset replaces the earlier one and only
            // the newest guid is found by GetUserByResetGuid.
            string sqlCommand = "UPDATE Users SET ResetGuid = @ResetGuid WHERE Id = @Id ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@ResetGuid", DbType.String, resetGuid);
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, userId);
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Stores a new password and ends any password reset the user had started.
        /// </summary>
        public int UpdatePassword(int userId, string passwordHash, string passwordSalt)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Clearing ResetGuid in the same statement means the used reset guid no longer
            // matches. An equality test against NULL is never true, so GetUserByResetGuid returns
            // no row for it.
            string sqlCommand = @"UPDATE Users SET PasswordHash = @PasswordHash, PasswordSalt = @PasswordSalt, ResetGuid = NULL 
							WHERE Id = @Id ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@PasswordHash", DbType.String, passwordHash);
            db.AddInParameter(dbCommand, "@PasswordSalt", DbType.String, passwordSalt);
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, userId);
            return db.ExecuteNonQuery(dbCommand);
        }

        public DataSet GetUser(int userId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Returns an empty table for an unknown id. Because UserColumns inner-joins
            // UserStatus, a user whose Status has no UserStatus row is never returned. The left
            // join to Roles keeps a user without a matching role, with RoleName NULL.
            DbCommand dbCommand = db.GetSqlStringCommand(UserColumns + " WHERE U.Id = @Id ");
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, userId);
            return db.ExecuteDataSet(dbCommand);
        }

        public DataSet GetUserByEmailAddress(string emailAddress)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Returns every row with that exact address and an empty table when there is none;
            // uniqueness of addresses is not checked here.
            DbCommand dbCommand = db.GetSqlStringCommand(UserColumns + " WHERE U.EmailAddress = @EmailAddress ");
            db.AddInParameter(dbCommand, "@EmailAddress", DbType.String, emailAddress);
            return db.ExecuteDataSet(dbCommand);
        }

        public DataSet GetUserByResetGuid(string resetGuid)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Finds the user part-way through a password reset. A guid cleared by UpdatePassword
            // or replaced by UpdateResetGuid no longer matches.
            DbCommand dbCommand = db.GetSqlStringCommand(UserColumns + " WHERE U.ResetGuid = @ResetGuid ");
            db.AddInParameter(dbCommand, "@ResetGuid", DbType.String, resetGuid);
            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// The user of a session that has not ended; empty for an unknown or ended key.
        /// </summary>
        public DataSet GetUserBySessionKey(string sessionKey)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // The extra join is appended after the joins in UserColumns and before the WHERE,
            // which works only because UserColumns ends without a WHERE clause of its own. Adding
            // a WHERE to UserColumns would break this query and the other lookups.
            DbCommand dbCommand = db.GetSqlStringCommand(UserColumns + 
                            " INNER JOIN UserSession US ON US.UserId = U.Id WHERE US.SessionKey = @SessionKey AND US.EndedOn IS NULL ");
            db.AddInParameter(dbCommand, "@SessionKey", DbType.String, sessionKey);
            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Returns every status. There are no joins, so RoleId, GroupId and Status come back as ids
        /// rather than names.
        /// </summary>
        public DataSet GetAllUsers()
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = @"SELECT Id, FirstName, LastName, EmailAddress, RoleId, GroupId, Status FROM Users 
							ORDER BY FirstName, LastName ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            return db.ExecuteDataSet(dbCommand);
        }

        public DataSet GetUsersByStatus(int status)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Ordered by CreatedOn ascending, so the oldest account comes first.
            string sqlCommand = @"SELECT Id, FirstName, LastName, EmailAddress, RoleId, GroupId, OrganizationName, NationalProviderID, CreatedOn 
							FROM Users WHERE Status = @Status ORDER BY CreatedOn ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@Status", DbType.Int32, status);
            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Every other user of the given status, with the share type they hold the dashboard by
        /// (NULL when not shared with them).
        /// </summary>
        public DataSet GetUsers_Share(int dashBoardId, int userId, int status)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // The DashBoardId condition sits in the ON clause, not in WHERE. That keeps users with
            // no share row in the result, with ShareType NULL; moving it to WHERE would drop them.
            // A user with several share rows for the same dashboard appears once for each row.
            string sqlCommand = @"SELECT U.Id, U.FirstName, U.LastName, UD.ShareType 
							FROM Users U LEFT JOIN UserDashBoard UD ON UD.UserId = U.Id AND UD.DashBoardId = @DashBoardId 
							WHERE U.Id <> @UserId AND U.Status = @Status 
							ORDER BY U.FirstName, U.LastName ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@DashBoardId", DbType.Int32, dashBoardId);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            db.AddInParameter(dbCommand, "@Status", DbType.Int32, status);
            return db.ExecuteDataSet(dbCommand);
        }

        public int AddNewSession(string sessionKey, int userId, DateTime startedOn)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // The session key is chosen by the caller and stored as given. EndedOn is not written
            // here, and EndSession later sets it.
            string sqlCommand = "INSERT INTO UserSession (SessionKey, UserId, StartedOn) VALUES (@SessionKey, @UserId, @StartedOn) ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@SessionKey", DbType.String, sessionKey);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            db.AddInParameter(dbCommand, "@StartedOn", DbType.DateTime, startedOn);
            return db.ExecuteNonQuery(dbCommand);
        }

        public int EndSession(string sessionKey, DateTime endedOn)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // The EndedOn IS NULL check keeps the first end time. Ending the same key twice
            // returns 1 and then 0, and an unknown key returns 0.
            string sqlCommand = "UPDATE UserSession SET EndedOn = @EndedOn WHERE SessionKey = @SessionKey AND EndedOn IS NULL ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@EndedOn", DbType.DateTime, endedOn);
            db.AddInParameter(dbCommand, "@SessionKey", DbType.String, sessionKey);
            return db.ExecuteNonQuery(dbCommand);
        }
        #endregion Define methods
    }
}
