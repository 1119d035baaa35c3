/*
 * Stores each user's settings for a visual unit in UserVisualUnit and the user's per-metadata
 * rubric choices in UserVisualUnitDetail. An instance holds the settings of one user and visual
 * unit pair, and the constructor fills in defaults. UpdateUserVisualUnit,
 * UpdateUserVisualUnit_Collapsed and ToggleIncludeInEmail write from those properties.
 * UpdateUserVisualUnit inserts the row when the pair has none, taking the viewer type from the
 * visual unit's own record through VisualUnitDAL, and otherwise updates it. The remaining methods
 * take their keys as arguments or a DTO and run one statement each.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;
using ValtaTo.DataTransferObjects;

namespace ValtaTo.DataLayer
{
	public class UserVisualUnitDAL
	{
		#region "Public properties"

		private int m_Id;
		public int Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}

		private int m_UserId;
		public int UserId
		{
			get { return m_UserId; }
			set { m_UserId = value; }
		}

		private int m_VisualUnitId;
		public int VisualUnitId
		{
			get { return m_VisualUnitId; }
			set { m_VisualUnitId = value; }
		}

		private int m_ViewerType;
		public int ViewerType
		{
			get { return m_ViewerType; }
			set { m_ViewerType = value; }
		}

		/// <summary>
		/// Flag string, 'N' by default. It is written on insert and otherwise only by
		/// UpdateUserVisualUnit_Collapsed.
		/// </summary>
		private string m_Collapsed;
		public string Collapsed
		{
			get { return m_Collapsed; }
			set { m_Collapsed = value; }
		}

		/// <summary>
		/// Never stored. It decides whether the update branch of UpdateUserVisualUnit also writes
		/// the three metadata ids.
		/// </summary>
		private bool m_ApplySwitchValues;
		public bool ApplySwitchValues
		{
			get { return m_ApplySwitchValues; }
			set { m_ApplySwitchValues = value; }
		}

		private int m_CategoryMetaDataId;
		public int CategoryMetaDataId
		{
			get { return m_CategoryMetaDataId; }
			set { m_CategoryMetaDataId = value; }
		}

		private int m_SeriesMetaDataId;
		public int SeriesMetaDataId
		{
			get { return m_SeriesMetaDataId; }
			set { m_SeriesMetaDataId = value; }
		}

		private int m_FilterMetaDataId;
		public int FilterMetaDataId
		{
			get { return m_FilterMetaDataId; }
			set { m_FilterMetaDataId = value; }
		}

		/// <summary>
		/// Flag string, 'N' by default. It is written on insert and otherwise only by
		/// ToggleIncludeInEmail.
		/// </summary>
		private string m_IncludeInEmail;
		public string IncludeInEmail
		{
			get { return m_IncludeInEmail; }
			set { m_IncludeInEmail = value; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Id is left at 0 while the other ids start at -1, so an id that is never assigned reaches
		/// the database as -1.
		/// </summary>
		public UserVisualUnitDAL()
		{
			// Initialise the properties
			this.UserId = -1;
			this.VisualUnitId = -1;
			// Stored as the enum's integer value. On insert, UpdateUserVisualUnit replaces it with
			// the visual unit's own ViewerType when that record is found.
			this.ViewerType = (int)Helper.VisualUnitViewerType.Table;
			this.Collapsed = "N";
			this.ApplySwitchValues = false;
			this.CategoryMetaDataId = -1;
			this.SeriesMetaDataId = -1;
			this.FilterMetaDataId = -1;
			this.IncludeInEmail = "N";
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// Returns the user's settings for each visual unit not marked deleted on the listed
		/// dashboards, where dashBoardIds is a comma-separated list of ids.
		/// </summary>
		public DataSet GetUserVisualUnitsInfo(int userId, string dashBoardIds)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			// A null or empty list is turned into -1, which is then parsed like any other id.
			if(string.IsNullOrEmpty(dashBoardIds))
			{
				dashBoardIds = "-1";
			}

			string safeIds = string.Empty;
			// The list is inlined into the SQL text, so each part is trimmed, parsed and written
			// back from the int, letting only whole numbers through. For example, " 3, x,7"
			// becomes "3,7".
			foreach(string idPart in dashBoardIds.Split(','))
			{
				int dashBoardId;
				if(int.TryParse(idPart.Trim(), out dashBoardId))
				{
					safeIds += (safeIds.Length > 0 ? "," : "") + dashBoardId.ToString();
				}
			}
			// Falls back to -1 when nothing parsed, which keeps the IN list non-empty, since IN ()
			// is a SQL syntax error.
			dashBoardIds = safeIds.Length > 0 ? safeIds : "-1";

			// A visual unit placed on two listed dashboards yields one row per dashboard. Rows
			// come grouped by dashboard, then by visual unit.
			string strSQL = @"SELECT DD.DashBoardId, UV.VisualUnitId, UV.ViewerType, UV.Collapsed, 
							UV.CategoryMetaDataId, UV.SeriesMetaDataId, UV.FilterMetaDataId
							FROM UserVisualUnit UV, DashBoardDetail DD, VisualUnit V 
							WHERE UV.UserId = @UserId 
							AND DD.DashBoardId IN (" + dashBoardIds + @")  
							AND UV.VisualUnitId = DD.VisualUnitId
							AND UV.VisualUnitId = V.Id 
							AND V.Deleted = 'N'
							ORDER BY DD.DashBoardId, UV.VisualUnitId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
			database.AddInParameter(dbCommand, "@DashBoardId", DbType.String, dashBoardIds);

			return database.ExecuteDataSet(dbCommand);
		}

		public DataSet GetSpecificUserVisualUnitInfo(int userId, int visualUnitId)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"SELECT * FROM UserVisualUnit  
							WHERE UserId = @UserId 
							AND VisualUnitId = @VisualUnitId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
			
			return database.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Insert-or-update keyed on UserId and VisualUnitId. The return value is the new identity
		/// after an insert but the affected row count after an update.
		/// </summary>
		public int UpdateUserVisualUnit()
		{
			int newId = -1;
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"SELECT COUNT(Id) FROM UserVisualUnit  
						  WHERE UserId = @UserId  
						  AND VisualUnitId = @VisualUnitId ";

			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, this.UserId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, this.VisualUnitId);
			int noOFRows = (int)database.ExecuteScalar(dbCommand);

			// No row exists for the pair yet, so one is inserted with every property. Collapsed,
			// IncludeInEmail and the metadata ids keep the constructor defaults unless they were
			// set.
			if(noOFRows == 0)
			{
				VisualUnitDAL visualUnitDAL = new VisualUnitDAL();
				DataSet visulUnitDataSet = visualUnitDAL.GetVisualUnitInfo(this.VisualUnitId);
				// The viewer type comes from the visual unit when its record exists, overriding
				// ViewerType on this object. When the lookup finds nothing, the current value is
				// inserted.
				if(Helper.GetDataSetRowCount(visulUnitDataSet) > 0)
				{
					this.ViewerType = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(visulUnitDataSet, "ViewerType"));
				}

				strSQL = @"INSERT INTO UserVisualUnit (UserId, VisualUnitId, ViewerType, Collapsed, CategoryMetaDataId, SeriesMetaDataId, FilterMetaDataId, IncludeInEmail) 
							VALUES (@UserId, @VisualUnitId, @ViewerType, @Collapsed, @CategoryMetaDataId, @SeriesMetaDataId, @FilterMetaDataId, @IncludeInEmail); " + HelperDAL.ScopeIdentitySql();

				dbCommand = database.GetSqlStringCommand(strSQL);
				database.AddInParameter(dbCommand, "@UserId", DbType.Int32, this.UserId);
				database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, this.VisualUnitId);
				database.AddInParameter(dbCommand, "@ViewerType", DbType.Int32, this.ViewerType);
				database.AddInParameter(dbCommand, "@Collapsed", DbType.String, this.Collapsed);
				database.AddInParameter(dbCommand, "@CategoryMetaDataId", DbType.Int32, this.CategoryMetaDataId);
				database.AddInParameter(dbCommand, "@SeriesMetaDataId", DbType.Int32, this.SeriesMetaDataId);
				database.AddInParameter(dbCommand, "@FilterMetaDataId", DbType.Int32, this.FilterMetaDataId);
				database.AddInParameter(dbCommand, "@IncludeInEmail", DbType.String, this.IncludeInEmail);
				
				newId = (int)database.ExecuteScalar(dbCommand);
			}
			else
			{
				// An existing row always gets the new ViewerType. Collapsed and IncludeInEmail are
				// never touched here, only by their own methods.
				if(this.ApplySwitchValues)
				{
					strSQL = @"UPDATE UserVisualUnit SET 
						ViewerType = @ViewerType, 
						CategoryMetaDataId = @CategoryMetaDataId, 
						SeriesMetaDataId = @SeriesMetaDataId, 
						FilterMetaDataId = @FilterMetaDataId 
						WHERE UserId = @UserId 
						AND VisualUnitId = @VisualUnitId ";
				}
				else
				{
					strSQL = @"UPDATE UserVisualUnit SET 
						ViewerType = @ViewerType
						WHERE UserId = @UserId 
						AND VisualUnitId = @VisualUnitId ";
				}

				dbCommand = database.GetSqlStringCommand(strSQL);
				database.AddInParameter(dbCommand, "@ViewerType", DbType.Int32, this.ViewerType);
				database.AddInParameter(dbCommand, "@UserId", DbType.Int32, this.UserId);
				database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, this.VisualUnitId);
				// The metadata parameters are added under the same condition that put them into
				// the SQL, so the parameters and the statement stay in step.
				if(this.ApplySwitchValues)
				{
					database.AddInParameter(dbCommand, "@CategoryMetaDataId", DbType.Int32, this.CategoryMetaDataId);
					database.AddInParameter(dbCommand, "@SeriesMetaDataId", DbType.Int32, this.SeriesMetaDataId);
					database.AddInParameter(dbCommand, "@FilterMetaDataId", DbType.Int32, this.FilterMetaDataId);
				}
				
				newId = database.ExecuteNonQuery(dbCommand);
			}

			return newId;
		}

		/// <summary>
		/// Writes only Collapsed for the pair. It inserts nothing, so with no existing row the
		/// return value is 0.
		/// </summary>
		public int UpdateUserVisualUnit_Collapsed()
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"UPDATE UserVisualUnit SET 
						Collapsed = @Collapsed 
						WHERE UserId = @UserId 
						AND VisualUnitId = @VisualUnitId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@Collapsed", DbType.String, this.Collapsed);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, this.UserId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, this.VisualUnitId);
			
			return database.ExecuteNonQuery(dbCommand);
		}

		/// <summary>
		/// Adds one detail row and returns its identity. AxisType is bound as a fixed-length
		/// string, and no check is made for an existing row with the same keys.
		/// </summary>
		public int InsertUserVisualUnitDetail(DDTO_UserVisualUnitDetail ddtoUserVUDetail)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"INSERT INTO UserVisualUnitDetail (UserId, VisualUnitId, MetaDataId, AxisType, RubricId) 
							VALUES (@UserId, @VisualUnitId, @MetaDataId, @AxisType, @RubricId); " + HelperDAL.ScopeIdentitySql();
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, ddtoUserVUDetail.UserId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, ddtoUserVUDetail.VisualUnitId);
			database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, ddtoUserVUDetail.MetaDataId);
			database.AddInParameter(dbCommand, "@AxisType", DbType.StringFixedLength, ddtoUserVUDetail.AxisType);
			database.AddInParameter(dbCommand, "@RubricId", DbType.Int32, ddtoUserVUDetail.RubricId);
			
			return (int)database.ExecuteScalar(dbCommand);
		}

		/// <summary>
		/// Changes the rubric of the detail rows for one user, visual unit and metadata. It returns
		/// 0 and inserts nothing when no row matches.
		/// </summary>
		public int UpdateUserVisualUnitDetail(int userId, int visualUnitId, int metaDataId, int rubricId)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"UPDATE UserVisualUnitDetail SET 
							RubricId = @RubricId 
							WHERE UserId = @UserId 
							AND VisualUnitId = @VisualUnitId 
							AND MetaDataId = @MetaDataId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@RubricId", DbType.Int32, rubricId);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
			database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);
			
			return database.ExecuteNonQuery(dbCommand);
		}

		/// <summary>
		/// Returns all of the user's detail rows for the visual unit in one table, which is empty
		/// when none exist.
		/// </summary>
		public DataSet GetSpecificUserVisualUnitDetailInfo(int userId, int visualUnitId)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"SELECT * FROM UserVisualUnitDetail 
							WHERE UserId = @UserId 
							AND VisualUnitId = @VisualUnitId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
			
			return database.ExecuteDataSet(dbCommand);
		}
		
		/// <summary>
		/// Writes the IncludeInEmail property as given rather than inverting the stored value, so
		/// the caller sets the new value first. Returns 0 when the pair has no row.
		/// </summary>
		public int ToggleIncludeInEmail()
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"UPDATE UserVisualUnit SET 
						IncludeInEmail = @IncludeInEmail 
						WHERE UserId = @UserId 
						AND VisualUnitId = @VisualUnitId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@IncludeInEmail", DbType.String, this.IncludeInEmail);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, this.UserId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, this.VisualUnitId);
			
			return database.ExecuteNonQuery(dbCommand);
		}

		#endregion
	}
}
