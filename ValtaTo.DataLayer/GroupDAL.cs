/*
 * Reads the groups a user can be placed in, as Id and Name sorted by Name, from the default
 * Enterprise Library database.
 */
using System;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    /// <summary>
    /// The groups a user can belong to (Users.GroupId).
    /// </summary>
    public class GroupDAL
    {
        #region Define methods
        /// <summary>
        /// Returns one table; it is empty when no groups exist.
        /// </summary>
        public DataSet GetGroups()
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "SELECT Id, Name FROM Groups ORDER BY Name ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            return db.ExecuteDataSet(dbCommand);
        }
        #endregion Define methods
    }
}
