using System;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    /// <summary>
    /// Each user's preferences, one value (as text) per user and name.
    /// </summary>
    public class UserPreferenceDAL
    {
        #region Define methods
        /// <summary>
        /// The table is empty when the user has not set this preference.
        /// </summary>
        public DataSet GetUserPreference(int userId, string name)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "SELECT Value FROM UserPreference WHERE UserId = @UserId AND Name = @Name ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            db.AddInParameter(dbCommand, "@Name", DbType.String, name);
            return db.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Adds the preference, or replaces the value already stored under its name.
        /// </summary>
        public int SetUserPreference(int userId, string name, string value)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = @"INSERT INTO UserPreference (UserId, Name, Value) VALUES (@UserId, @Name, @Value) 
							ON DUPLICATE KEY UPDATE Value = @Value ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            db.AddInParameter(dbCommand, "@Name", DbType.String, name);
            db.AddInParameter(dbCommand, "@Value", DbType.String, value);
            return db.ExecuteNonQuery(dbCommand);
        }
        #endregion Define methods
    }
}
