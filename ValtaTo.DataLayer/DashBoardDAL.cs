/*
 * Holds the columns of one DashBoard row and runs parameterised SQL against the DashBoard and
 * DashBoardDetail tables through an Enterprise Library Database built from the default
 * configuration on each call. CreateNewDashBoard and EditDashBoard read the instance properties,
 * while the lookup, delete and reorder methods take ids as arguments. Deleting is a soft delete:
 * the Deleted flag is set to 'Y', and the read queries keep only rows flagged 'N'.
 * CreateNewDashBoard writes the new identity back into Id, which EditDashBoard later uses to find
 * the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;

namespace ValtaTo.DataLayer {
	public class DashBoardDAL {
		#region Private Fields
		private int id;
		private string name;
		private string description;
		private int userId;
		/// <summary>
		/// String flag stored as given; queries treat 'N' as live and DeleteDashBoard writes 'Y'.
		/// </summary>
		private string deleted;
		private DateTime createdOn;
		private DateTime lastUpdatedOn;
		private string dashBoardGuid;
		#endregion Private Fields

		#region Public Properties
		public int Id {
			get { return id; }
			set { id = value; }
		}
		public string Name {
			get { return name; }
			set { name = value; }
		}
		public string Description {
			get { return description; }
			set { description = value; }
		}
		public int UserId {
			get { return userId; }
			set { userId = value; }
		}
		public string Deleted {
			get { return deleted; }
			set { deleted = value; }
		}
		public DateTime CreatedOn {
			get { return createdOn; }
			set { createdOn = value; }
		}
		public DateTime LastUpdatedOn {
			get { return lastUpdatedOn; }
			set { lastUpdatedOn = value; }
		}
		public string DashBoardGuid {
			get { return dashBoardGuid; }
			set { dashBoardGuid = value; }
		}
		#endregion Public Properties

		#region Define methods
		public Int32 CreateNewDashBoard() {
			Int32 ret = -1;
			Database db = DatabaseFactory.CreateDatabase();
			// The identity query from HelperDAL is appended to the same batch, so the insert and
			// the id lookup run as one command.
			string sqlCommand = "INSERT INTO DashBoard (Name, Description, UserId, Deleted, CreatedOn, LastUpdatedOn, DashBoardGuid) " +
							"VALUES (@Name, @Description, @UserId, @Deleted, @CreatedOn, @LastUpdatedOn, @DashBoardGuid); " + HelperDAL.ScopeIdentitySql();
			DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@Name", DbType.String, Name);
			db.AddInParameter(dbCommand, "@Description", DbType.String, Description);
			db.AddInParameter(dbCommand, "@UserId", DbType.Int32, UserId);
			db.AddInParameter(dbCommand, "@Deleted", DbType.String, Deleted);
			db.AddInParameter(dbCommand, "@CreatedOn", DbType.DateTime, CreatedOn);
			db.AddInParameter(dbCommand, "@LastUpdatedOn", DbType.DateTime, LastUpdatedOn);
			db.AddInParameter(dbCommand, "@DashBoardGuid", DbType.String, DashBoardGuid);

			// The batch's scalar result is cast to Int32 and stored in Id, so a later
			// EditDashBoard on this same object updates the inserted row.
			ret = (Int32)db.ExecuteScalar(dbCommand);

			Id = ret;

			return ret;
		}
		/// <summary>
		/// Changes only Name, Description and LastUpdatedOn of the row whose key equals Id. UserId,
		/// CreatedOn, Deleted and the guid stay unchanged. Returns the affected row count, which is
		/// 0 if no row has that Id.
		/// </summary>
		public int EditDashBoard() {
			Database db = DatabaseFactory.CreateDatabase();
			string sqlCommand = "UPDATE DashBoard SET " +
							"Name = @Name, " +
							"Description = @Description, " +
							"LastUpdatedOn = @LastUpdatedOn " +
							"WHERE Id = @Id ";
			DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@Name", DbType.String, Name);
			db.AddInParameter(dbCommand, "@Description", DbType.String, Description);
			db.AddInParameter(dbCommand, "@LastUpdatedOn", DbType.DateTime, LastUpdatedOn);
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, Id);

			return db.ExecuteNonQuery(dbCommand);
		}
		/// <summary>
		/// Counts rows with the given name other than dashBoardId. Renaming dashboard 5 while
		/// keeping its own name gives false, and an id no row uses, such as 0, checks every row.
		/// Soft-deleted rows are not filtered out, so their names still count.
		/// </summary>
		public bool DashBoardNameExists(int dashBoardId, string dashBoardName) {
			Database db = DatabaseFactory.CreateDatabase();
			string sqlCommand = "SELECT COUNT(Id) FROM DashBoard " +
							"WHERE Name = @Name  " +
							"AND Id <> @Id";
			DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@Name", DbType.String, dashBoardName);
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, dashBoardId);

			int recordCount = (int)db.ExecuteScalar(dbCommand);

			if (recordCount >= 1) {
				return true;
			}
			else { return false; }
		}
		/// <summary>
		/// Lists only live dashboards sorted by name, with Id exposed as DashBoardId.
		/// </summary>
		public DataSet GetAllDashBoards() {
			Database db = DatabaseFactory.CreateDatabase();
			string sqlCommand = "SELECT Id AS DashBoardId, Name, Description, UserId, " +
							"CreatedOn, LastUpdatedOn, DashBoardGuid " +
							"FROM DashBoard " +
							"WHERE Deleted = 'N' " +
							"ORDER BY Name ";
			DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
			return db.ExecuteDataSet(dbCommand);
		}
		/// <summary>
		/// Returns an empty table when the id is missing or the row is soft-deleted.
		/// </summary>
		public DataSet GetDashBoard(int dashBoardId) {
			Database db = DatabaseFactory.CreateDatabase();
			string sqlCommand = "SELECT * FROM DashBoard " +
							"WHERE Deleted = 'N'  " +
							"AND Id = @Id ";
			DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, dashBoardId);
			return db.ExecuteDataSet(dbCommand);
		}
		public DataSet GetDashBoardByGuid(string dashBoardGuid) {
			Database db = DatabaseFactory.CreateDatabase();
			string sqlCommand = "SELECT * FROM DashBoard " +
							"WHERE Deleted = 'N'  " +
							"AND DashBoardGuid = @DashBoardGuid ";
			DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@DashBoardGuid", DbType.String, dashBoardGuid);
			return db.ExecuteDataSet(dbCommand);
		}
		/// <summary>
		/// Joins detail rows to their visual units and drops units flagged deleted. The dashboard's
		/// own Deleted flag is not checked here.
		/// </summary>
		public DataSet GetDashBoardVisualUnits(int dashBoardId) {
			Database db = DatabaseFactory.CreateDatabase();
			string sqlCommand = "SELECT DBD.Id, DBD.DashBoardId, DBD.VisualUnitId, DBD.DisplayOrder, VU.ViewerType " +
							"FROM DashBoardDetail DBD, VisualUnit VU " +
							"WHERE DBD.DashBoardId = @DashBoardId " +
							"AND DBD.VisualUnitId = VU.Id " +
							"AND VU.Deleted = 'N' " +
							"ORDER BY DBD.DisplayOrder ";
			DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@DashBoardId", DbType.Int32, dashBoardId);
			return db.ExecuteDataSet(dbCommand);
		}
		/// <summary>
		/// Only the DashBoard row is flagged; its DashBoardDetail rows are left as they are.
		/// </summary>
		public int DeleteDashBoard(int dashBoardId) {
			Database db = DatabaseFactory.CreateDatabase();
			string sqlCommand = "UPDATE DashBoard SET " +
							"Deleted = 'Y' " +
							"WHERE Id = @Id ";
			DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, dashBoardId);
			return db.ExecuteNonQuery(dbCommand);
		}
		/// <summary>
		/// Gives each listed visual unit a DisplayOrder in list order, starting at 10. For example,
		/// [7, 3, 9] sets 7 to 10, 3 to 11 and 9 to 12. Each update runs as its own command with no
		/// transaction, ids not attached to the dashboard match no row, and the method returns true
		/// whatever the outcome.
		/// </summary>
		public bool ReorderDashBoardVUs(int dashBoardId, List<int> vuIds) {
			Database db = DatabaseFactory.CreateDatabase();
			DbCommand dbCommand = null;
			string sqlCommand = string.Empty;
			int order = 10;
			foreach (int vuId in vuIds) {
				sqlCommand = "UPDATE DashBoardDetail SET " +
						"DisplayOrder = @DisplayOrder " +
						"WHERE DashBoardId = @DashBoardId " +
						"AND VisualUnitId = @VisualUnitId ";
				dbCommand = db.GetSqlStringCommand(sqlCommand);
				db.AddInParameter(dbCommand, "@DisplayOrder", DbType.Int32, order);
				db.AddInParameter(dbCommand, "@DashBoardId", DbType.Int32, dashBoardId);
				db.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, vuId);

				db.ExecuteNonQuery(dbCommand);

				order += 1;
			}

			return true;
		}
		#endregion Define methods
	}
}
