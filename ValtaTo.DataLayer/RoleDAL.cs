/*
 * Reads roles and maintains the RoleDashBoard links between roles and dashboards. Each method
 * builds its own Database from the default configuration with DatabaseFactory, runs one
 * parameterized SQL text command and returns either a DataSet or the affected row count. No state
 * is shared between calls, so the methods can be called in any order on any instance.
 */
using System;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    /// <summary>
    /// The properties are not used by the methods below.
    /// </summary>
    public class RoleDAL
    {
        #region Private Fields
        private int id;
        private string name;
        private int sequence;
        #endregion Private Fields

        #region Public Properties
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int Sequence
        {
            get { return sequence; }
            set { sequence = value; }
        }
        #endregion Public Properties

        #region Define methods
        /// <summary>
        /// Only Id and Name come back; Sequence is used for ordering but is not in the result.
        /// </summary>
        public DataSet GetRoles()
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Roles with the same Sequence fall back to Name order.
            string sqlCommand = "SELECT Id, Name FROM Roles " +
                            " ORDER BY Sequence, Name ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            return db.ExecuteDataSet(dbCommand);
        }
        public DataSet GetRoleInfo(int roleId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Id is not returned. The table is empty when no role has roleId.
            string sqlCommand = "SELECT Name, Sequence FROM Roles " +
                            " WHERE Id = @Id ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@Id", DbType.Int32, roleId);
            return db.ExecuteDataSet(dbCommand);
        }
        /// <summary>
        /// The dashboards given to a role, leaving out deleted ones.
        /// </summary>
        public DataSet GetRoleDashBoards(int roleId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Id is aliased as DashBoardId, the same column name DashBoardDAL.GetAllDashBoards
            // returns.
            string sqlCommand = "SELECT DB.Id AS DashBoardId, DB.Name, DB.Description " +
                            " FROM RoleDashBoard RDB, DashBoard DB " +
                            " WHERE RDB.DashBoardId = DB.Id " +
                            " AND DB.Deleted = 'N' " +
                            " AND RDB.RoleId = @RoleId " +
                            " ORDER BY DB.Name ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@RoleId", DbType.Int32, roleId);
            return db.ExecuteDataSet(dbCommand);
        }
        /// <summary>
        /// Inserts one link row and returns the affected count, 1 on success. Neither a repeated
        /// pair nor the dashboard's Deleted flag is checked here; whether a repeat is refused rests
        /// on the table itself.
        /// </summary>
        public int AddRoleDashBoard(int roleId, int dashBoardId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "INSERT INTO RoleDashBoard (RoleId, DashBoardId) " +
                            " VALUES (@RoleId, @DashBoardId) ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@RoleId", DbType.Int32, roleId);
            db.AddInParameter(dbCommand, "@DashBoardId", DbType.Int32, dashBoardId);
            return db.ExecuteNonQuery(dbCommand);
        }
        /// <summary>
        /// Unlike DeleteDashBoard, this removes the link rows outright. Every row for the pair is
        /// deleted, and the return is 0 when the role has no link to that dashboard.
        /// </summary>
        public int DeleteRoleDashBoard(int roleId, int dashBoardId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            string sqlCommand = "DELETE FROM RoleDashBoard " +
                            " WHERE RoleId = @RoleId " +
                            " AND DashBoardId = @DashBoardId ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@RoleId", DbType.Int32, roleId);
            db.AddInParameter(dbCommand, "@DashBoardId", DbType.Int32, dashBoardId);
            return db.ExecuteNonQuery(dbCommand);
        }
        /// <summary>
        /// The ids of the users who have the role.
        /// </summary>
        public DataSet GetRoleUsers(int roleId)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // Each user row holds a single RoleId, so this matches users by that column alone; the
            // table is empty when no user has roleId.
            string sqlCommand = "SELECT Id FROM Users " +
                            " WHERE RoleId = @RoleId ";
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            db.AddInParameter(dbCommand, "@RoleId", DbType.Int32, roleId);
            return db.ExecuteDataSet(dbCommand);
        }
        #endregion Define methods
    }
}
