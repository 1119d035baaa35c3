/*
 * Reads and writes the DashBoardDetail rows that place a visual unit on a dashboard. An instance
 * carries the key values in its properties. Each method opens the default database from
 * DatabaseFactory, binds those properties as parameters and runs one statement, so DashBoardId and
 * VisualUnitId (plus DisplayOrder for an insert) must be set before a call.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace ValtaTo.DataLayer
{
	public class DashBoardDetailDAL
	{
		#region "Public properties"

		private int m_Id;
		public int Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}

		private int m_DashBoardId;
		public int DashBoardId
		{
			get { return m_DashBoardId; }
			set { m_DashBoardId = value; }
		}

		private int m_VisualUnitId;
		public int VisualUnitId
		{
			get { return m_VisualUnitId; }
			set { m_VisualUnitId = value; }
		}

		private int m_DisplayOrder;
		public int DisplayOrder
		{
			get { return m_DisplayOrder; }
			set { m_DisplayOrder = value; }
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// Returns true on the first row the reader yields, so the loop body runs at most once, and
		/// the using block still disposes the reader on that early return. Returns false when no
		/// row links the pair.
		/// </summary>
		public bool IsVisualUnitPresentInDashBoard()
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = "SELECT ID FROM DashBoardDetail " + 
							" WHERE DashBoardId = @DashBoardId " + 
							" AND VisualUnitId = @VisualUnitId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@DashBoardId", DbType.Int32, this.DashBoardId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, this.VisualUnitId);
			
			using (IDataReader reader = database.ExecuteReader(dbCommand))
			{
				while (reader.Read())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// HelperDAL.ScopeIdentitySql() is appended so that ExecuteScalar returns the new row's
		/// identity, which is also stored in Id before being returned.
		/// </summary>
		public int AddVisualUnitToDashBoard()
		{
			int newId = -1;
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"INSERT INTO DashBoardDetail (DashBoardId, VisualUnitId, DisplayOrder) 
							VALUES (@DashBoardId, @VisualUnitId, @DisplayOrder); " + HelperDAL.ScopeIdentitySql();

			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@DashBoardId", DbType.Int32, this.DashBoardId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, this.VisualUnitId);
			database.AddInParameter(dbCommand, "@DisplayOrder", DbType.Int32, this.DisplayOrder);
			
			newId = (int)database.ExecuteScalar(dbCommand);

			this.Id = newId;

			return newId;
		}

		/// <summary>
		/// Removes every row for the dashboard and visual unit pair and returns how many were
		/// removed, 0 if none matched.
		/// </summary>
		public int RemoveVisualUnitFromDashBoard()
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"DELETE FROM DashBoardDetail 
							WHERE DashBoardId = @DashBoardId 
							AND VisualUnitId = @VisualUnitId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@DashBoardId", DbType.Int32, this.DashBoardId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, this.VisualUnitId);
			
			return database.ExecuteNonQuery(dbCommand);
		}
		
		#endregion
	}
}
