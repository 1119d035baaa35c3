/*
 * Manages the UserDashBoard rows that link users to dashboards, each with a display order and
 * share details. An instance holds one link's values, and AddUserDashBoard inserts them and stores
 * the generated key in Id; every other public method takes its inputs as arguments. The queries
 * join DashBoard, or DashBoardDetail and VisualUnit, and skip rows flagged deleted there. The
 * delete methods remove link rows outright by user, share type, dashboard or role. Comma-separated
 * id lists from callers pass through SafeIdList before they are spliced into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;

using Microsoft.Practices.EnterpriseLibrary.Data;

using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
    public class UserDashBoardDAL
    {
        #region userdashboard member variables & Columns

        // Private member-variables
        private int _UserDashBoardId;
        private int _UserId;
        private int _DashBoardId;
        private int _DisplayOrder;
        private string _ShareType;
        private int _SharedBy;
        private DateTime _SharedOn;

        #endregion

        #region Class Properties

        public int Id
        {
            get { return _UserDashBoardId; }
            set { _UserDashBoardId = value; }
        }

        public int UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        public int DashBoardId
        {
            get { return _DashBoardId; }
            set { _DashBoardId = value; }
        }

        public int DisplayOrder
        {
            get { return _DisplayOrder; }
            set { _DisplayOrder = value; }
        }

        public string ShareType
        {
            get { return _ShareType; }
            set { _ShareType = value; }
        }

        public int SharedBy
        {
            get { return _SharedBy; }
            set { _SharedBy = value; }
        }

        public DateTime SharedOn
        {
            get { return _SharedOn; }
            set { _SharedOn = value; }
        }

        #endregion

        public int AddUserDashBoard()
        {
            int newId = -1;
            Database db = DatabaseFactory.CreateDatabase();

            // ExecuteScalar's result is cast to int below, so the appended statement must return
            // the identity as an int in the first cell.
            string SQL = @"INSERT INTO UserDashBoard (UserId, DashBoardId, DisplayOrder, ShareType, SharedBy, SharedOn) 
							VALUES (@UserId, @DashBoardId, @DisplayOrder, @ShareType, @SharedBy, @SharedOn); " + HelperDAL.ScopeIdentitySql();

            DbCommand Cmd = db.GetSqlStringCommand(SQL);

            db.AddInParameter(Cmd, "@UserId", DbType.Int32, this.UserId);
            db.AddInParameter(Cmd, "@DashBoardId", DbType.Int32, this.DashBoardId);
            db.AddInParameter(Cmd, "@DisplayOrder", DbType.Int32, this.DisplayOrder);
            db.AddInParameter(Cmd, "@ShareType", DbType.String, this.ShareType);
            db.AddInParameter(Cmd, "@SharedBy", DbType.Int32, this.SharedBy);
            db.AddInParameter(Cmd, "@SharedOn", DbType.DateTime, this.SharedOn);

            newId = (int)db.ExecuteScalar(Cmd);

            this.Id = newId;

            return newId;
        }

        /// <summary>
        /// Removes every dashboard link of the user, whatever its share type, and returns the
        /// number of rows removed.
        /// </summary>
        public int DeleteUserDashBoard_User(int userId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            string SQL = @"DELETE FROM UserDashBoard
							WHERE UserId = @UserId ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);

            return db.ExecuteNonQuery(Cmd);
        }

        /// <summary>
        /// ShareType is compared exactly, so only the user's links with that share type are
        /// removed.
        /// </summary>
        public int DeleteUserDashBoard_ShareType(int userId, string shareType)
        {
            Database db = DatabaseFactory.CreateDatabase();

            string SQL = @"DELETE FROM UserDashBoard 
							WHERE UserId = @UserId 
							AND ShareType = @ShareType ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);
            db.AddInParameter(Cmd, "@ShareType", DbType.String, shareType);

            return db.ExecuteNonQuery(Cmd);
        }

        public int DeleteUserDashBoard_DashBoard(int userId, int dashBoardId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            string SQL = @"DELETE FROM UserDashBoard 
							WHERE UserId = @UserId 
							AND DashBoardId = @DashBoardId ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);
            db.AddInParameter(Cmd, "@DashBoardId", DbType.Int32, dashBoardId);

            return db.ExecuteNonQuery(Cmd);
        }

        public int DeleteUserDashBoard_Role(int roleId, int dashBoardId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // The subquery yields dashBoardId itself only if RoleDashBoard pairs it with roleId.
            // The statement then removes that dashboard's links for all users; otherwise it
            // removes nothing. For example, role 4 with dashboard 12 deletes every user's link to
            // 12 only if RoleDashBoard holds the row (4, 12).
            string SQL = @"DELETE FROM UserDashBoard 
							WHERE DashBoardId IN 
							(SELECT DashBoardId FROM RoleDashBoard 
							WHERE RoleId = @RoleId
							AND DashBoardId = @DashBoardId) ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@RoleId", DbType.Int32, roleId);
            db.AddInParameter(Cmd, "@DashBoardId", DbType.Int32, dashBoardId);

            return db.ExecuteNonQuery(Cmd);
        }

        public DataSet GetUserDashBoards(int userId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // Dashboards flagged deleted are left out, and rows follow the user's DisplayOrder,
            // with Name breaking ties.
            string SQL = @"SELECT UDB.Id, UDB.DashBoardId, UDB.DisplayOrder, UDB.ShareType, UDB.SharedBy, 
							DB.Name, DB.Description, DB.UserId, DB.CreatedOn, DB.LastUpdatedOn, 
							DB.DashBoardGuid  
							FROM UserDashBoard UDB, DashBoard DB 
							WHERE UDB.UserId = @UserId 
							AND UDB.DashBoardId = DB.Id 
							AND DB.Deleted = 'N' 
							ORDER BY UDB.DisplayOrder, DB.Name ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);

            return db.ExecuteDataSet(Cmd);
        }

        public DataSet GetSpecificUserDashBoards(string dashBoardIds, int userId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // SafeIdList would throw on null, so null or empty input is replaced by "-1" first.
            if (String.IsNullOrEmpty(dashBoardIds))
            {
                dashBoardIds = "-1";
            }
            // Only the user's own links among the listed ids are returned. Ids the user does not
            // hold, or whose dashboard is flagged deleted, produce no row.
            string SQL = @"SELECT UDB.Id, UDB.DashBoardId, UDB.DisplayOrder, UDB.ShareType, UDB.SharedBy,
							DB.Name, DB.Description, DB.UserId, DB.CreatedOn, DB.LastUpdatedOn, 
							DB.DashBoardGuid  
							FROM UserDashBoard UDB, DashBoard DB 
							WHERE UDB.DashBoardId = DB.Id 
							AND DB.Deleted = 'N'
							AND UDB.UserId = @UserId 
							AND DB.Id IN (" + SafeIdList(dashBoardIds) + @")  
							ORDER BY UDB.DisplayOrder, DB.Name ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);

            return db.ExecuteDataSet(Cmd);
        }

        /// <summary>
        /// True when some user still holds the dashboard.
        /// </summary>
        public bool ReferenceFound_DeleteUserDashBoards(int dashBoardId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            string SQL = @"SELECT COUNT(Id) FROM UserDashBoard 
							WHERE DashBoardId = @DashBoardId ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@DashBoardId", DbType.Int32, dashBoardId);

            // COUNT yields an int in SQL Server, so the scalar can be cast directly.
            int count = (int)db.ExecuteScalar(Cmd);

            if (count >= 1)
            {
                return true;
            }
            return false;
        }

        public DataSet GetDeleteUserDashBoardsReference(int dashBoardId, int userId)
        {
            Database db = DatabaseFactory.CreateDatabase();

            // Lists the other users still linked to the dashboard, with their share types. The
            // given user's own rows are excluded, so an empty set means no one else holds it.
            string SQL = @"SELECT UserId, ShareType FROM UserDashBoard 
							WHERE DashBoardId = @DashBoardId 
							AND UserId <> @UserId ";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@DashBoardId", DbType.Int32, dashBoardId);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);

            return db.ExecuteDataSet(Cmd);
        }

        public bool ReorderUserDashBoards(int userId, List<int> dashBoardIds)
        {
            Database db = DatabaseFactory.CreateDatabase();

            DbCommand Cmd = null;
            string SQL = String.Empty;
            // Orders are assigned from 10 upward in list order. For example, [7, 3, 9] gives
            // dashboard 7 order 10, dashboard 3 order 11 and dashboard 9 order 12.
            int displayOrder = 10;

            foreach (int dashBoardId in dashBoardIds)
            {
                SQL = @"UPDATE UserDashBoard SET 
						DisplayOrder = @DisplayOrder 
						WHERE UserId = @UserId 
						AND DashBoardId = @DashBoardId ";

                Cmd = db.GetSqlStringCommand(SQL);
                db.AddInParameter(Cmd, "@DisplayOrder", DbType.Int32, displayOrder);
                db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);
                db.AddInParameter(Cmd, "@DashBoardId", DbType.Int32, dashBoardId);

                // Each update runs as its own statement. An id the user does not hold updates no
                // row but still uses up an order number, and the method returns true either way.
                db.ExecuteNonQuery(Cmd);

                displayOrder = displayOrder + 1;
            }
            return true;
        }

        public DataSet GetDashBoardUserVisualUnits(int userId, string dashBoardIds)
        {
            Database db = DatabaseFactory.CreateDatabase();
            if (String.IsNullOrEmpty(dashBoardIds))
            {
                dashBoardIds = "-1";
            }

            // The join with UserDashBoard limits the output to listed dashboards the user holds.
            // Each row pairs such a dashboard with one of its visual units not flagged deleted, so
            // a dashboard without such units produces no row.
            string SQL = @"SELECT DD.DashBoardId, V.Id AS VisualUnitId
							FROM UserDashBoard UD, DashBoardDetail DD, VisualUnit V 
							WHERE UD.UserId = @UserId  
							AND DD.DashBoardId IN (" + SafeIdList(dashBoardIds) + @")  
							AND UD.DashBoardId = DD.DashBoardId  
							AND DD.VisualUnitId = V.Id 
							AND V.Deleted = 'N'
							ORDER BY DD.DashBoardId, UD.DashBoardId";

            DbCommand Cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(Cmd, "@UserId", DbType.Int32, userId);
            db.AddInParameter(Cmd, "@DashBoardId", DbType.String, dashBoardIds);

            return db.ExecuteDataSet(Cmd);
        }

        // Keeps only the integer ids of a comma-separated list
        private static string SafeIdList(string ids)
        {
            List<string> parsed = new List<string>();
            // For input "12, abc,5" the piece " abc" is dropped and "12,5" is returned, so only
            // re-printed integers and commas reach the SQL text.
            foreach (string part in ids.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    parsed.Add(id.ToString(CultureInfo.InvariantCulture));
                }
            }
            // This falls back to -1 so the IN list is never empty.
            return parsed.Count > 0 ? String.Join(",", parsed.ToArray()) : "-1";
        }

    }

}
