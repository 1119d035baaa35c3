/*
 * Adds rows to the audit trail and pages through them, opening the default Enterprise Library
 * database on every call. AddAudit inserts one row. GetAuditData builds its WHERE clause from
 * whichever filters are given and returns one page joined with the acting user's names.
 */
using System;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    /// <summary>
    /// The audit trail: who did what (Helper.AuditType, stored by name) and when.
    /// </summary>
    public class AuditDAL
    {
        #region Define methods
        /// <summary>
        /// Returns the row count from ExecuteNonQuery, which is 1 when the insert succeeds.
        /// </summary>
        public int AddAudit(int userId, Helper.AuditType auditType, string auditMessage, DateTime auditedOn)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = @"INSERT INTO Audit (UserId, AuditType, AuditMessage, AuditedOn) 
							VALUES (@UserId, @AuditType, @AuditMessage, @AuditedOn) ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            // The type is stored as the enum member's name, so renaming a member changes the text
            // written for new rows.
            db.AddInParameter(dbCommand, "@AuditType", DbType.String, auditType.ToString());
            db.AddInParameter(dbCommand, "@AuditMessage", DbType.String, auditMessage);
            db.AddInParameter(dbCommand, "@AuditedOn", DbType.DateTime, auditedOn);
            return db.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// One page of audit rows, newest first, with the user's names. A null date, a user id
        /// below 1 or an empty message leaves that filter out; auditedTo is exclusive.
        /// </summary>
        public DataSet GetAuditData(DateTime? auditedFrom, DateTime? auditedTo, int userId, string auditMessage, int pageNumber, int pageSize)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = @"SELECT A.Id, A.AuditedOn, A.UserId, U.FirstName, U.LastName, A.AuditType, A.AuditMessage 
							FROM Audit A LEFT JOIN Users U ON A.UserId = U.Id WHERE 1 = 1 ";
            if (auditedFrom.HasValue) sqlCommand += " AND A.AuditedOn >= @AuditedFrom ";
            if (auditedTo.HasValue) sqlCommand += " AND A.AuditedOn < @AuditedTo ";
            if (userId > 0) sqlCommand += " AND A.UserId = @UserId ";
            // The % wildcards are added in SQL, so the message stays a plain parameter. Any % or _
            // inside the message still acts as a LIKE wildcard.
            if (!string.IsNullOrEmpty(auditMessage)) sqlCommand += " AND A.AuditMessage LIKE CONCAT('%', @AuditMessage, '%') ";
            // A.Id DESC breaks ties between rows with the same timestamp, so a row does not move
            // between pages when timestamps match.
            sqlCommand += " ORDER BY A.AuditedOn DESC, A.Id DESC LIMIT @PageSize OFFSET @Offset ";

            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@AuditedFrom", DbType.DateTime, auditedFrom);
            db.AddInParameter(dbCommand, "@AuditedTo", DbType.DateTime, auditedTo);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            db.AddInParameter(dbCommand, "@AuditMessage", DbType.String, auditMessage);
            db.AddInParameter(dbCommand, "@PageSize", DbType.Int32, pageSize);
            // Pages are 1-based. For example, pageNumber 3 with pageSize 20 gives offset 40, which
            // is rows 41 to 60.
            db.AddInParameter(dbCommand, "@Offset", DbType.Int32, (pageNumber - 1) * pageSize);
            return db.ExecuteDataSet(dbCommand);
        }
        #endregion Define methods
    }
}
