/*
 * Reads and writes invitation rows in the Invite table, keyed by the inviting user and the
 * invitee's email address. SendInvite inserts a row with status "Invited" unless the caller
 * supplied one. ReInvite updates the status and timestamp of that user's existing rows for the
 * same address. UpdateInviteeStatus changes the status for the address no matter which user sent
 * it, and GetInvitees maps a user's rows into DAL_Invitee objects.
 */
using System;
using System.Data ;
using System.Data.Common ;
using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Data ;

using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    #region DataTransferObject - Invitee
    /// <summary>
    /// DataTransferObject Class - Invitee
    /// </summary>
    public class DAL_Invitee : ValtaTo.DataTransferObjects.DTO_Invitee { }
    #endregion

    #region Invite DAL
    /// <summary>
    /// Summary description for InviteDAL
    /// </summary>
    public class InviteDAL
    {
        #region GetInvitees
        /// <summary>
        /// Method to get set of Invitees
        /// </summary>
        /// <param name="userId">Int</param>
        /// <returns>List of Invitees</returns>
        public List<DAL_Invitee> GetInvitees(int userId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            string SQL = @"SELECT EmailAddress, EmailGuid, FirstName, LastName, Status, CreatedOn, LastUpdatedOn 
							FROM Invite WHERE UserId = @UserId ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);

            List<DAL_Invitee> invitees = new List<DAL_Invitee>();
            DAL_Invitee invitee;

            // The using block disposes the reader even if a conversion below throws. In that case
            // the partly built list is lost and the exception propagates.
            using (IDataReader dr = db.ExecuteReader(Cmd))
            {
                while (dr.Read())
                {
                    invitee = new DAL_Invitee();

                    invitee.EmailAddress = Helper.ConvertToString(dr["EmailAddress"]);
                    // new Guid(string) throws a FormatException if the stored value does not
                    // convert to text in a GUID format, which aborts the whole read.
                    invitee.EmailGuid = new Guid(Helper.ConvertToString(dr["EmailGuid"]));
                    invitee.FirstName = Helper.ConvertToString(dr["FirstName"]);
                    invitee.LastName = Helper.ConvertToString(dr["LastName"]);
                    invitee.Status = Helper.ConvertToString(dr["Status"]);
                    invitee.CreatedOn = Helper.ConvertToDateTime(dr["CreatedOn"]);
                    invitee.LastUpdatedOn = Helper.ConvertToDateTime(dr["LastUpdatedOn"]);

                    invitees.Add(invitee);
                }
            }

            // When the user has no invites, the result is an empty list, not null.
            return invitees;
        }
        #endregion

        #region SendInvite
        /// <summary>
        /// Method to Send Invite
        /// </summary>
        /// <param name="invite">Invitee</param>
        /// <returns>Int</returns>
        public int SendInvite(int userId, ValtaTo.DataTransferObjects.DTO_Invitee invite)
        {
            int returnValue = -1;

            Database db = DatabaseFactory.CreateDatabase();

            string SQL = @"INSERT INTO Invite(UserId, EmailAddress, EmailGuid, FirstName, LastName, Status, CreatedOn, LastUpdatedOn) 
							VALUES (@UserId, @EmailAddress, @EmailGuid, @FirstName, @LastName, @Status, @CreatedOn, @LastUpdatedOn); " + HelperDAL.ScopeIdentitySql();

            DbCommand Cmd = db.GetSqlStringCommand(SQL);

            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);
            db.AddInParameter(Cmd, "@EmailAddress", DbType.String, invite.EmailAddress);
            db.AddInParameter(Cmd, "@EmailGuid", DbType.Guid, invite.EmailGuid);
            db.AddInParameter(Cmd, "@FirstName", DbType.String, invite.FirstName);
            db.AddInParameter(Cmd, "@LastName", DbType.String, invite.LastName);
            // Filling the default here also changes the caller's object, so after the call
            // invite.Status reads "Invited".
            if (String.IsNullOrEmpty(invite.Status)) invite.Status = "Invited";
            db.AddInParameter(Cmd, "@Status", DbType.String, invite.Status);
            // Both timestamps come from the server's local clock at call time. Any dates on the
            // invite object are ignored.
            db.AddInParameter(Cmd, "@CreatedOn", DbType.DateTime, System.DateTime.Now);
            db.AddInParameter(Cmd, "@LastUpdatedOn", DbType.DateTime, System.DateTime.Now);

            // The result is the new row's identity from the appended statement. It is only
            // returned and is not copied onto invite.
            returnValue = (int)db.ExecuteScalar(Cmd);

            return returnValue;
        }
        #endregion

        #region ReInvite
        /// <summary>
        /// Method to ReInvite
        /// </summary>
        /// <param name="invite">Invitee</param>
        /// <returns>Int</returns>
        public int ReInvite(int userId, ValtaTo.DataTransferObjects.DTO_Invitee invite)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // Only Status and LastUpdatedOn change, and CreatedOn is kept. Every row of this user
            // for the address is updated; if none exists, nothing is inserted and 0 is returned.
            string SQL = @"UPDATE Invite SET 
							Status = @Status, 
							LastUpdatedOn = @LastUpdatedOn 
                            WHERE EmailAddress = @EmailAddress 
							AND UserId = @UserId; ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);

            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);
            db.AddInParameter(Cmd, "@EmailAddress", DbType.String, invite.EmailAddress);
            // This uses the same defaulting as SendInvite with "Re-invited" as the value, and it
            // also writes into the caller's object.
            if (String.IsNullOrEmpty(invite.Status)) invite.Status = "Re-invited";
            db.AddInParameter(Cmd, "@Status", DbType.String, invite.Status);
            db.AddInParameter(Cmd, "@LastUpdatedOn", DbType.DateTime, System.DateTime.Now);

            return db.ExecuteNonQuery(Cmd);
        }
        #endregion

        #region UpdateInviteeStatus
        /// <summary>
        /// Method to Update Invitee Status
        /// </summary>
        /// <param name="emailAddress">String</param>
        /// <param name="inviteeStatus">String</param>
        /// <returns>Int</returns>
        public int UpdateInviteeStatus(string emailAddress, string inviteeStatus)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // The match is on address alone, so rows sent by different users to the same address
            // all take the new status. LastUpdatedOn is left as it was, and the count of changed
            // rows is returned.
            string SQL = @"UPDATE Invite SET 
							Status = @Status
                            WHERE EmailAddress = @EmailAddress ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);

            db.AddInParameter(Cmd, "@Status", DbType.String, inviteeStatus);
            db.AddInParameter(Cmd, "@EmailAddress", DbType.String, emailAddress);

            return db.ExecuteNonQuery(Cmd);
        }
        #endregion

    }
    #endregion
}
