/*
 * Reads and writes VisualUnit rows through Enterprise Library, and builds and runs the dynamic
 * report query for a visual unit definition. Every method opens the default configured database
 * with DatabaseFactory.CreateDatabase, builds a text command and binds values as named parameters.
 * Each returns a DataSet, a mapped DDTO_VisualUnitForPresentation, a generated Id or an
 * affected-row count. No state is kept between calls, so the methods may be called in any order.
 * RunVisualUnitWithParams assembles one SQL batch in three stages: a CTE per fact table, a
 * composite CTE per QryCTEName, then an outer select that links the composites. It then executes
 * the batch and logs the text and timing through TracerHelper.
 */
#region NameSpaces

using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;
using System.Linq;
using System.Text;

#endregion

namespace ValtaTo.DataLayer
{
	/// <summary>
	/// Holds no fields; each call creates its own Database and command, so nothing carries over
	/// from one call to the next.
	/// </summary>
	public class VisualUnitDAL 
	{
		/// <summary>
		/// Returns every column of the VisualUnit row with the given Id as a DataSet. An unknown Id
		/// yields a table with no rows rather than null. Soft-deleted rows are still returned
		/// because Deleted is not tested.
		/// </summary>
		public DataSet GetVisualUnitInfo(int visualUnitId)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			StringBuilder sbCommand;
			#endregion

			db = DatabaseFactory.CreateDatabase();
			sbCommand = new StringBuilder("SELECT * FROM VisualUnit \r\n"+
						 "							WHERE Id = @Id ");
			dbCommand = db.GetSqlStringCommand(sbCommand.ToString());

			// The Id is bound as @Id rather than concatenated into the text, so the SQL text is
			// the same for any visualUnitId.
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, visualUnitId);			
			return db.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Inserts a new VisualUnit and returns its generated Id. The SQL from
		/// HelperDAL.ScopeIdentitySql is appended as a second statement in the same batch, and
		/// ExecuteScalar reads the first column of the first row that the batch returns. CreatedOn
		/// and LastUpdatedOn are not in the column list, so they take whatever the table supplies.
		/// </summary>
		public int Create(DDTO_VisualUnitForPresentation ddtoVisualUnit)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			StringBuilder sbCommand;
			// -1 is only an initial value and is always overwritten before the return; a failed
			// insert surfaces as an exception, not as -1.
			int identity = -1;
			#endregion

			db = DatabaseFactory.CreateDatabase();

			sbCommand = new StringBuilder("INSERT INTO VisualUnit (Name, Description, ViewerType, UserId, Deleted, Preview, RefreshInterval) \r\n" +
						 " VALUES (@Name, @Description, @ViewerType, @UserId, @Deleted, @Preview, @RefreshInterval); " + HelperDAL.ScopeIdentitySql());
			dbCommand = db.GetSqlStringCommand(sbCommand.ToString());

			db.AddInParameter(dbCommand, "@Name", DbType.String, ddtoVisualUnit.Name);
			db.AddInParameter(dbCommand, "@Description", DbType.String, ddtoVisualUnit.Description);
			db.AddInParameter(dbCommand, "@ViewerType", DbType.Int32, ddtoVisualUnit.ViewerType);
			db.AddInParameter(dbCommand, "@UserId", DbType.Int32, ddtoVisualUnit.UserId);
			// Deleted and Preview are bound as strings; the other queries in this class compare
			// them with 'Y' and 'N'.
			db.AddInParameter(dbCommand, "@Deleted", DbType.String, ddtoVisualUnit.Deleted);
            db.AddInParameter(dbCommand, "@Preview", DbType.String, ddtoVisualUnit.Preview);
            db.AddInParameter(dbCommand, "@RefreshInterval", DbType.Int32, ddtoVisualUnit.RefreshInterval);
			
			// The (int) cast unboxes the scalar, so the batch must yield an Int32; any other type,
			// or a null result, throws here.
			identity = (int)db.ExecuteScalar(dbCommand);
			return identity;
		}

		/// <summary>
		/// Overwrites Name, Description, ViewerType, LastUpdatedOn and RefreshInterval of the row
		/// matching ddtoVisualUnit.Id and returns the affected-row count, which is 0 when no row
		/// has that Id. UserId, Deleted, Preview and CreatedOn are left as they are. LastUpdatedOn
		/// comes from the DTO, so the caller must set it before calling.
		/// </summary>
		public int Update(DDTO_VisualUnitForPresentation ddtoVisualUnit)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			StringBuilder sbCommand;
			#endregion

			db = DatabaseFactory.CreateDatabase();

			sbCommand = new StringBuilder("UPDATE VisualUnit SET \r\n" +
						"						Name = @Name, \r\n" +
						"						Description = @Description,\r\n"+
                        "                       ViewerType = @ViewerType,\r\n" + 
						"						LastUpdatedOn = @LastUpdatedOn, \r\n" +
						"						RefreshInterval = @RefreshInterval\r\n" +
						"						WHERE Id = @Id ");
			dbCommand = db.GetSqlStringCommand(sbCommand.ToString());

			db.AddInParameter(dbCommand, "@Name", DbType.String, ddtoVisualUnit.Name);
			db.AddInParameter(dbCommand, "@Description", DbType.String, ddtoVisualUnit.Description);
			db.AddInParameter(dbCommand, "@ViewerType", DbType.String, ddtoVisualUnit.ViewerType);
            db.AddInParameter(dbCommand, "@LastUpdatedOn", DbType.DateTime, ddtoVisualUnit.LastUpdatedOn);
			db.AddInParameter(dbCommand, "@RefreshInterval", DbType.Int32, ddtoVisualUnit.RefreshInterval);
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, ddtoVisualUnit.Id);

			return db.ExecuteNonQuery(dbCommand);
		}

		/// <summary>
		/// Changes only ViewerType for one unit and leaves every other column untouched. Returns
		/// the affected-row count, which is 0 for an unknown Id.
		/// </summary>
		public int UpdateDefaultViewerType(int visualUnitId, int viewerType)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			StringBuilder sbCommand;
			#endregion

			db = DatabaseFactory.CreateDatabase();

			sbCommand = new StringBuilder("UPDATE VisualUnit SET \r\n" +
						"						ViewerType = @ViewerType \r\n" +
						"						WHERE Id = @Id ");
			dbCommand = db.GetSqlStringCommand(sbCommand.ToString());

			db.AddInParameter(dbCommand, "@ViewerType", DbType.Int32, viewerType);
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, visualUnitId);

			return db.ExecuteNonQuery(dbCommand);
		}

		/// <summary>
		/// Reads one unit by Id into a DDTO_VisualUnitForPresentation, or returns null when no row
		/// matches, so callers must check for null. Only the first row is read, and the column list
		/// names exactly the fields mapped below.
		/// </summary>
		public DDTO_VisualUnitForPresentation GetVisualUnit(int visualUnitId)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			StringBuilder sbCommand;
			DDTO_VisualUnitForPresentation ddtoVisualUnit = null;
			#endregion

			db = DatabaseFactory.CreateDatabase();
			sbCommand = new StringBuilder(@"SELECT   
                    Id,  
                    Name,
                    Description,
                    ViewerType, 
					UserId,
					Deleted, 
					Preview, 
					CreatedOn,
					LastUpdatedOn,
					RefreshInterval
                FROM VisualUnit
                WHERE Id = @Id");

			dbCommand = db.GetSqlStringCommand(sbCommand.ToString());
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, visualUnitId);

			// The using block disposes the reader once mapping is finished, and also when a
			// conversion throws.
			using (IDataReader dataReader = db.ExecuteReader(dbCommand))
			{
				if (dataReader.Read())
				{
					ddtoVisualUnit = new DDTO_VisualUnitForPresentation();
					// Columns are read by name, so their order in the SELECT list does not matter.
					// A column missing from that list fails here at run time, not at compile time.
					ddtoVisualUnit.Id = Helper.ConvertToInt32(dataReader["Id"]);
					ddtoVisualUnit.Name = Helper.ConvertToString(dataReader["Name"]);
					ddtoVisualUnit.Description = Helper.ConvertToString(dataReader["Description"]);
					ddtoVisualUnit.ViewerType = Helper.ConvertToInt32(dataReader["ViewerType"]);
					ddtoVisualUnit.UserId = Helper.ConvertToInt32(dataReader["UserId"]);
					ddtoVisualUnit.Deleted = Helper.ConvertToString(dataReader["Deleted"]);
					ddtoVisualUnit.Preview = Helper.ConvertToString(dataReader["Preview"]);
					ddtoVisualUnit.CreatedOn = Helper.ConvertToDateTime(dataReader["CreatedOn"]);
					ddtoVisualUnit.LastUpdatedOn = Helper.ConvertToDateTime(dataReader["LastUpdatedOn"]);
					ddtoVisualUnit.RefreshInterval = Helper.ConvertToInt32(dataReader["RefreshInterval"]);

				}

			}

			return ddtoVisualUnit;
		}

		/// <summary>
		/// Lists units that are neither soft-deleted nor previews, ordered by Name. Each fragment
		/// starts with tabs, which are the only whitespace between it and the previous fragment;
		/// without them the text would read "VisualUnitWHERE".
		/// </summary>
		public DataSet GetAllVisualUnits()
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			string sqlCommand;
			#endregion

			db = DatabaseFactory.CreateDatabase();
			sqlCommand = "SELECT * FROM VisualUnit"+
						"					WHERE Deleted = 'N' "+
						"					AND Preview = 'N' "+
						"					ORDER BY Name ";
			dbCommand = db.GetSqlStringCommand(sqlCommand);

			return db.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Returns the distinct UserIds of users who have at least one dashboard containing the
		/// unit. DashBoardDetail links the unit to dashboards, and UserDashBoard links those
		/// dashboards to users. DISTINCT keeps a user once even when several of their dashboards
		/// hold the unit. The leading tabs in each fragment again serve as the separating
		/// whitespace.
		/// </summary>
		public DataSet GetUsersUsingVisualUnit(int visualUnitId)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			string sqlCommand;
			#endregion

			db = DatabaseFactory.CreateDatabase();

			sqlCommand = "SELECT DISTINCT UserId FROM UserDashBoard"+
							"			WHERE DashBoardId IN "+
							"				(SELECT DashBoardId FROM DashBoardDetail"+
							"				WHERE VisualUnitId = @VisualUnitId)";
			dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);

			return db.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Returns one row per DashBoardDetail entry that references the unit. There is no
		/// DISTINCT, so a dashboard that holds the unit more than once appears more than once.
		/// </summary>
		public DataSet GetDashBoardsUsingVisualUnit(int visualUnitId)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			string sqlCommand;
			#endregion

			db = DatabaseFactory.CreateDatabase();

			sqlCommand = "SELECT DashBoardId FROM DashBoardDetail"+
							"			WHERE VisualUnitId = @VisualUnitId";
			dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);

			return db.ExecuteDataSet(dbCommand);
		}
		/// <summary>
		/// Soft delete: sets Deleted to 'Y' and keeps the row. GetAllVisualUnits then stops listing
		/// it, while GetVisualUnit and GetVisualUnitInfo still return it by Id. Returns the
		/// affected-row count.
		/// </summary>
		public int DeleteVisualUnit(int visualUnitId)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			StringBuilder sbCommand;
			#endregion

			db = DatabaseFactory.CreateDatabase();
			sbCommand = new StringBuilder("UPDATE VisualUnit \r\n" +
						"                        SET Deleted = 'Y' \r\n" +
						"						WHERE Id = @Id");

			dbCommand = db.GetSqlStringCommand(sbCommand.ToString());
			db.AddInParameter(dbCommand, "@Id", DbType.Int32, visualUnitId);

			return db.ExecuteNonQuery(dbCommand);
		}

		/// <summary>
		/// Removes every preview unit (Preview = 'Y') owned by the user, together with its
		/// VisualUnitDetail rows. The detail rows go first because their subquery finds the preview
		/// units through VisualUnit; deleting the units first would leave those details unmatched.
		/// The returned count covers only the VisualUnit rows. Nothing here wraps the two commands
		/// in a transaction, so if the second fails the details are already gone.
		/// </summary>
		public int DeleteVisualUnitPreview(int userId)
		{
			#region declarations
			Database db;
			DbCommand dbCommand;
			string sqlCommand = "";
			#endregion

			db = DatabaseFactory.CreateDatabase();
			sqlCommand = "DELETE FROM VisualUnitDetail \r\n" +
						"                    WHERE VisualUnitId IN (\r\n" +
						"						SELECT Id FROM VisualUnit \r\n" +
						"						WHERE Preview = 'Y' \r\n" +
						"						AND UserId = @UserId) ";

			dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
			db.ExecuteNonQuery(dbCommand);

			sqlCommand = "DELETE FROM VisualUnit \r\n" +
						"                    WHERE Preview = 'Y' \r\n" + 
						"					AND UserId = @UserId";

			// A new command is built for the second statement, and @UserId is bound again because
			// a parameter belongs to the command it was added to.
			dbCommand = db.GetSqlStringCommand(sqlCommand);
			db.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
			return db.ExecuteNonQuery(dbCommand);
		}

		#region runVisualUnitWithParams

        /// <summary>
        /// Returns a composite format template for a column of the given data type. In the
        /// template, {0} stands for the column name and appears twice, once inside the expression
        /// and once as the alias, so the formatted column keeps its name. For example, Measure with
        /// column Cost gives "cast(Cost as decimal(10,2)) as Cost". Types without a case fall to
        /// default and return the bare "{0}", which leaves the column unchanged.
        /// </summary>
        private string GetFormatString(Helper.HLDataType hlDataType)
        {
            string strFormatString = "{0}";
            switch (hlDataType)
            {
                case Helper.HLDataType.Duration:
                    strFormatString = "[dbo].fnFormatDuration({0}) as {0}";
                    break;
                case Helper.HLDataType.Measure:
                    strFormatString = "cast({0} as decimal(10,2)) as {0}";
                    break;
                case Helper.HLDataType.Money:
                    strFormatString = "dbo.fnFormatMoney({0}) as {0}";
                    break;
                case Helper.HLDataType.RadiationDose:
                    strFormatString = "dbo.fnFormatRadiationDose({0}) as {0}";
                    break;
                default:
                    strFormatString = "{0}";
                    break;
            }

            return strFormatString;
        }

        /// <summary>
        /// Builds one SQL batch from the unit definition, runs it, and returns the rows along with
        /// the viewer type and the database time. The batch has the shape "with &lt;fact CTEs&gt;,
        /// &lt;composite CTEs&gt; Select &lt;columns&gt; from &lt;composites&gt; &lt;group by&gt;".
        /// All identifiers and conditions come from the details' Qry* properties and are written
        /// straight into the text; the command carries no parameters.
        /// </summary>
        public DDTO_RunVisualUnitResult RunVisualUnitWithParams(DDTO_VisualUnit ddtoVisualUnitDef, bool isDrillThru)
        {
            string strSql = ""; // Build the SQL query
            try
            {
                DataSet dsVisualUnit = null;
                Dictionary<string, List<string>> dictDimensions = null;
                int totalRows = 0;

                #region assign viewerType
                // Converts the definition's ViewerType to the enum. An exception raised here is
                // handled by the catch block below like any other failure.
                Helper.VisualUnitViewerType viewerType = Helper.EnumParse<Helper.VisualUnitViewerType>(ddtoVisualUnitDef.ViewerType); 
                #endregion

                #region filter axes, measure, measureFilter, filter
                // The four lists are merged into one, and every later stage filters it by
                // AxisType. Entries with 'F' are used only as filters and never appear as output
                // columns. Entries with 'M' are left out of joins and GROUP BY lists.
                List<DDTO_VisualUnitDetail> lstAxes = new List<DDTO_VisualUnitDetail>();
                lstAxes.AddRange(ddtoVisualUnitDef.XAxisList);
                lstAxes.AddRange(ddtoVisualUnitDef.YAxisList);
                lstAxes.AddRange(ddtoVisualUnitDef.MeasureList);
                lstAxes.AddRange(ddtoVisualUnitDef.FilterableList);
                #endregion

                // Initialize runs after the merged list is built and before any Qry* property is
                // read below.
                ddtoVisualUnitDef.Initialize();

                // Build CTE SQLs for each fact tables first
                var lstFactTables = lstAxes
                    .Select(axes => new
                    {
                        axes.QrySqlFactTableName,
			            axes.QrySqlFactTableAliasName,
			            axes.QryCTETableName,
			            axes.QryInnerCTEColNameDefault
                    })
                    .Distinct();

                // One iteration per distinct fact-table tuple. Anonymous types compare by property
                // values, so Distinct merges details that share all four values. Each iteration
                // appends one CTE named QryCTETableName.
                foreach (var factTable in lstFactTables)
                {
                    string factTableName = factTable.QrySqlFactTableName;
                    string factTableAliasName = factTable.QrySqlFactTableAliasName;

                    // Get all fields with MetaDataId from any DimTable
                    var axesKeyCols = lstAxes.Where(vuDet => vuDet.QrySqlFactTableName == factTableName && !(vuDet.AxisType == 'F'))
                        .Select(vuDet => vuDet.MetaData.FieldKey);
                    // Non-filter details of this fact table become "QryInnerCTEColName as
                    // QryInnerCTEFieldName" pairs, deduplicated and joined with ", "; when there
                    // are none, selectFields is empty.
                    var axesCols = lstAxes.Where(vuDet => vuDet.QrySqlFactTableName == factTableName && !(vuDet.AxisType == 'F'))
                        .Select(vuDet => string.Format("{0} as {1}", vuDet.QryInnerCTEColName, vuDet.QryInnerCTEFieldName)).Distinct();
                    string selectFields = axesCols.Count() > 0 ? axesCols.Aggregate((current, next) => current + ", " + next) : "";

                    string factTableKeyCol = "";
                    string strFKDistinctOrAgg = "";
                    string factTableColControllingGroupBy = "";
                    bool distinctKeyRequired = false;
                    
                    // Picks the key column that later links this CTE to the others of its
                    // composite. Only ExamWorkflow makes its rows distinct. When one of its fields
                    // contains "max(", the CTE is also grouped by the key so the aggregate is
                    // computed per key. A fact table not listed leaves factTableKeyCol empty.
                    switch (factTableName)
                    {
                        case "Exam":
                            factTableKeyCol = "EX.FillerOrderKey";
                            break;
                        case "ExamWorkflow":
                            factTableKeyCol = "EXWF.FillerOrderKey";
                            distinctKeyRequired = true;
                            if (selectFields.Contains("max("))
                            { 
                                factTableColControllingGroupBy = factTableKeyCol; 
                            }
                            break;
                        case "Visit":
                            factTableKeyCol = "VI.FillerOrderKey";
                            break;
                        case "FTE":
                            factTableKeyCol = "FTE.CalendarDateKey";
                            break;
                        case "FinancialTransaction":
                            factTableKeyCol = "FT.FillerOrderKey";
                            break;
                    }

                    // Prepends the key column unless selectFields already contains it. For an
                    // unlisted fact table the key is empty, and Contains("") is always true, so
                    // nothing is prepended. For ExamWorkflow, "distinct " goes first and so
                    // applies to the whole select list. When the key is already present, no
                    // distinct is added.
                    if (!selectFields.Contains(factTableKeyCol))
                    {
                        selectFields = (distinctKeyRequired ? "distinct " : "") + factTableKeyCol
                            + HelperDAL.SuffixComma(selectFields)
                            + selectFields;
                    }
                    
                    // Joins come from this fact table's non-measure details whose source table
                    // differs from the fact table and that have no intersect statement. Each
                    // yields text like " <type> join T t on f.k = t.k2", with the type taken from
                    // QryInnerCTEJoinType. Distinct drops a repeated join when several details use
                    // the same table with the same keys.
                    var lstTableJoins = lstAxes
                        .Where(vuDet => vuDet.QrySqlFactTableName == factTableName && vuDet.AxisType != 'M' && vuDet.QrySqlTableName != factTableName && string.IsNullOrEmpty(vuDet.QrySqlIntersectStmt))
                        .Select(vuDet => string.Format(" {6} join {0} {1} on {2}.{3} = {4}.{5}",
                            vuDet.QrySqlTableName,
                            vuDet.QrySqlTableAliasName,
                            vuDet.QrySqlFactTableAliasName,
                            vuDet.MetaData.SqlFactTableJoinKey,
                            vuDet.QrySqlTableAliasName,
                            vuDet.QryFactTableJoinKey,
                            vuDet.QryInnerCTEJoinType)).Distinct();
                    string tableNameString = lstTableJoins.Count() > 0 ? lstTableJoins.Aggregate((current, next) => current + " " + next) : "";
                    // The fact table and its alias come first, then the joins, giving the FROM
                    // clause of the CTE.
                    tableNameString = string.Format("{0} {1} {2}",
                    factTable.QrySqlFactTableName,
                    factTableAliasName,
                    tableNameString);

                    var filterStrings = lstAxes
                        .Where(vuDet => vuDet.QrySqlFactTableName == factTableName && !string.IsNullOrEmpty(vuDet.QrySqlFilter) && string.IsNullOrEmpty(vuDet.QrySqlIntersectStmt))
                        .Select(vuDet => string.Format("{0}", vuDet.QrySqlFilter));

                    // Plain filters are ANDed together. With none, " (1 = 1)" keeps the WHERE
                    // clause valid, because the template below always writes "where".
                    string filterString = filterStrings.Count() > 0 ? filterStrings.Aggregate((current, next) => current + " and " + next) : " (1 = 1)";

                    // Filter details that carry an intersect statement are combined with INTERSECT
                    // into one subquery, so only rows returned by every statement survive.
                    var filterStringsForIntersect = lstAxes
                        .Where(vuDet => vuDet.QrySqlFactTableName == factTableName && vuDet.AxisType == 'F' && !string.IsNullOrEmpty(vuDet.QrySqlIntersectStmt))
                        .Select(vuDet => string.Format("{0}", vuDet.QrySqlIntersectStmt));
                    string filterStringForIntersect = filterStringsForIntersect.Count() > 0 ? filterStringsForIntersect.Aggregate((current, next) => current + " INTERSECT " + next) : " (1 = 1)";

                    string allEncounterMetrics = "";
                    // The subquery is attached only when such statements exist, so the " (1 = 1)"
                    // fallback of filterStringForIntersect never reaches the SQL; the attached
                    // clause tests EXWF.FillerOrderKey.
                    if (filterStringsForIntersect.Count() > 0)
                    {
                        allEncounterMetrics = string.Format(" and EXWF.FillerOrderKey in ({0})", filterStringForIntersect);
                    }

                    // The first CTE opens the batch with "with ", and each later one is preceded
                    // by ", ". Two fact tables, for example, give "with A as (Select ...), B as
                    // (Select ...)". The group-by slot stays empty unless the ExamWorkflow max(
                    // case set a column.
                    strSql += strSql == "" ? "with " : ", ";
                    strSql += string.Format("{0} as (Select {1} from {2} where {3} {4} {5})",
                        factTable.QryCTETableName,
                        selectFields,
                        tableNameString,
                        filterString,
                        allEncounterMetrics,
                        !string.IsNullOrEmpty(factTableColControllingGroupBy) ? "group by " + factTableColControllingGroupBy : "");
                }

                // Build composite CTE SQL for top level linking
                var lstCTETables = lstAxes
                    .Select(axes => new
                    {
                        axes.QryCTEName,
                        axes.QryCTEAliasName
                    })
                    .Distinct();

                // Second stage: one composite CTE per distinct QryCTEName, built over the
                // fact-table CTEs from the first stage.
                foreach (var cteTable in lstCTETables)
                {
                    var axesCols = lstAxes
                        .Where(vuDet => vuDet.QryCTEName == cteTable.QryCTEName && !(vuDet.AxisType == 'F'))
                        .Select(vuDet => string.Format("{0} as {1}", vuDet.QryCTEColName, vuDet.QryCTEFieldName));

                    // Aggregate on an empty sequence throws InvalidOperationException, so every
                    // composite needs at least one non-filter detail; the exception reaches the
                    // catch block below.
                    string selectFields = axesCols.Aggregate((current, next) => current + ", " + next);

                    var axesFilterCols = lstAxes
                    .Where(vuDet => vuDet.QryCTEName == cteTable.QryCTEName && vuDet.AxisType == 'F' && !string.IsNullOrEmpty(vuDet.QryCTEFilter))
                    .Select(vuDet => string.Format("{0}", vuDet.QryCTEFilter));

                    // Filter details contribute their QryCTEFilter conditions, ANDed into the
                    // composite's WHERE clause.
                    string filterString = axesFilterCols.Count() > 0 ? axesFilterCols.Aggregate((current, next) => current + " and " + next) : "";

                    // The GROUP BY list is every non-measure, non-filter column, so the measure
                    // columns must be aggregate expressions for the composite to run.
                    var axesColsForGroupBy = lstAxes
                        .Where(vuDet => vuDet.QryCTEName == cteTable.QryCTEName && vuDet.AxisType != 'M' && !(vuDet.AxisType == 'F'))
                        .Select(vuDet => string.Format("{0}", vuDet.QryCTEColName));
                    string groupByColString = axesColsForGroupBy.Count() > 0 ? axesColsForGroupBy.Aggregate((current, next) => current + ", " + next) : "";

                    var lstCTETablesForJoin = lstAxes
                        .Where(vuDet => vuDet.QryCTEName == cteTable.QryCTEName)
                        .Select(vuDet => new
                        {
                            vuDet.QryCTETableName,
                            vuDet.QryCTETableAliasName,
                            vuDet.QryCTEJoinKeyColName
                        })
                        .Distinct();

                    string tableNameString = "";
                    // When several fact-table CTEs sit under one composite, they are chained with
                    // inner joins on their QryCTEJoinKeyColName columns; a single one is used
                    // alone.
                    if (lstCTETablesForJoin.Count() > 1)
                    {
                        List<String> lstJoinedCTETables = new List<string>();
                        // Every ordered pair of different tables is produced with its equality
                        // condition, so both (A,B) and (B,A) appear.
                        var lstJoinedCTE = (from allField in lstCTETablesForJoin
                                            from joinField in lstCTETablesForJoin
                                            where allField.QryCTETableName != joinField.QryCTETableName
                                            select new
                                            {
                                                QryCTETableName = allField.QryCTETableName,
                                                QryCTETableAliasName = allField.QryCTETableAliasName,
                                                JoinQryCTETableName = joinField.QryCTETableName,
                                                JoinQryCTETableAliasName = joinField.QryCTETableAliasName,
                                                CTETableJoinFields = string.Format("{0}.{1} = {2}.{3} ", allField.QryCTETableAliasName,
                                                    allField.QryCTEJoinKeyColName, joinField.QryCTETableAliasName, joinField.QryCTEJoinKeyColName)
                                            }
                            );

                        foreach (var c in lstJoinedCTE)
                        {
                            // A pair is skipped once both of its tables are in the chain. Tracing
                            // tables A, B, C in that order: (A,B) writes "A a inner join B b on
                            // a.k = b.k " and records A and B. (A,C) then appends "inner join C c
                            // on a.k = c.k ", and every remaining pair is skipped.
                            if (lstJoinedCTETables.Contains(c.QryCTETableName) && lstJoinedCTETables.Contains(c.JoinQryCTETableName))
                                continue;
                            if (string.IsNullOrEmpty(tableNameString))
                            {
                                tableNameString += string.Format("{0} {1} ", c.QryCTETableName, c.QryCTETableAliasName);
                                lstJoinedCTETables.Add(c.QryCTETableName);
                            }
                            tableNameString += string.Format("inner join {0} {1} on {2}",
                                c.JoinQryCTETableName, c.JoinQryCTETableAliasName, c.CTETableJoinFields);

                            lstJoinedCTETables.Add(c.JoinQryCTETableName);
                        }
                    }
                    else
                    {
                        // First() would throw on an empty sequence, but this branch always has an
                        // entry, because cteTable itself came from lstAxes with this QryCTEName.
                        var cteTableName = lstCTETablesForJoin.First();
                        tableNameString = string.Format("{0} {1}", cteTableName.QryCTETableName, cteTableName.QryCTETableAliasName);
                    }

                    // Each keyword is added only when its list is non-empty, so an unfiltered,
                    // ungrouped composite gets neither clause.
                    filterString = !string.IsNullOrEmpty(filterString) ? "where " + filterString : "";
                    groupByColString = !string.IsNullOrEmpty(groupByColString) ? "group by " + groupByColString : "";

                    // SuffixComma is applied to the accumulated text, so the composites continue
                    // the same WITH list that the first stage opened.
                    strSql += HelperDAL.SuffixComma(strSql) +
                            string.Format("{0} as (Select {1} from {2} {3} {4})",
                            cteTable.QryCTEName,
                            selectFields,
                            tableNameString,
                            filterString,
                            groupByColString);
                }

                // Third stage: the select list of the outer query, taken from the distinct
                // non-filter columns.
                var lstFinalCTE = lstAxes.Where(vuDet => vuDet.AxisType != 'F')
                    .Select(vuDet => new { vuDet.QryFieldName, vuDet.QryRawFieldName, vuDet.QryDisplayText, vuDet.AxisType })
                    .Distinct();

                string selectColString = "";
                string selectColStringRaw = "";
                string otherMetricColsStringRaw = "";

                foreach (var col in lstFinalCTE)
                {
                    // Columns are deduplicated by display text. A column whose "[DisplayText]"
                    // already occurs in the list is skipped, so only the first of several columns
                    // sharing a caption is kept.
                    if (!selectColStringRaw.Contains("[" + col.QryDisplayText + "]"))
                    {
                        selectColStringRaw = selectColStringRaw + HelperDAL.SuffixComma(selectColStringRaw) +
                          string.Format("{0} as [{1}]", col.QryFieldName, col.QryDisplayText);

                        // Dimensions go into selectColString, which later becomes the GROUP BY
                        // list. Measures are also recorded under their raw field names in
                        // otherMetricColsStringRaw, which the full outer join case uses.
                        if (col.AxisType != 'M')
                            selectColString = selectColString + HelperDAL.SuffixComma(selectColString) +
                                 string.Format("{0}", col.QryFieldName);
                        else
                            otherMetricColsStringRaw = otherMetricColsStringRaw + HelperDAL.SuffixComma(otherMetricColsStringRaw) +
                                 string.Format("{0} as [{1}]", col.QryRawFieldName, col.QryDisplayText);
                    }
                }

                string finalTableNameString = "";

                // Per-composite field facts that decide how the composites are linked. The bin Id
                // is 0 when no MetaDataBin is set, so unbinned fields compare equal to each other.
                var lstFinalCTEFields = lstAxes.Select(vuDet => new
                {
                    vuDet.QryCTEName,
                    vuDet.QryCTEAliasName,
                    QryFieldName = HelperDAL.RightOf(vuDet.QryFieldName, "."),
                    vuDet.AxisType,
                    QryFieldKey = vuDet.MetaData.FieldKey,
                    QryBinId = vuDet.MetaDataBin != null ? vuDet.MetaDataBin.Id : 0
                }).Distinct();

                var lstFinalCTETables = lstFinalCTEFields.Select(vuDet => new
                {
                    vuDet.QryCTEName,
                    vuDet.QryCTEAliasName
                }).Distinct();

                // With two or more composites they must be combined; with one, or none, the else
                // branch uses the list directly.
                int countCTE = lstFinalCTETables.Count();
                if (countCTE > 1)
                {
                    // Non-filter field keys that occur in more than one entry; these become the
                    // columns the composites are matched on.
                    var lstSharedFieldKeys = lstFinalCTEFields
                        .Where(vuDet => vuDet.AxisType != 'F')
                        .GroupBy(vuDet => new { vuDet.QryFieldKey })
                        .Where(grp => grp.Count() > 1)
                        .Select(grp => grp.Key);

                    // With no shared key there is nothing to match on, so the composites are cross
                    // joined, for example "A a cross join B b ", pairing every row of one with
                    // every row of the other.
                    if (lstSharedFieldKeys.Count() == 0)
                    {
                        foreach (var cteTable in lstFinalCTETables)
                        {
                            if (!string.IsNullOrEmpty(finalTableNameString))
                            {
                                finalTableNameString += string.Format(" cross join {0} {1} ", cteTable.QryCTEName, cteTable.QryCTEAliasName);
                            }
                            else
                            {
                                finalTableNameString += string.Format("{0} {1}", cteTable.QryCTEName, cteTable.QryCTEAliasName);
                            }
                        }
                    }
                    else
                    {
                        List<String> lstFullOuterJoinedCTETables = new List<string>();
                        // Pairs every non-filter field with fields of other composites that have
                        // the same axis type, field key and bin, and writes the equality between
                        // their aliased column names. Ordering by the two composite names fixes
                        // the order in which the composites are joined.
                        var lstCTEColumnPairs = from allField in lstFinalCTEFields.Where(fld => fld.AxisType != 'F')
                                                from joinField in lstFinalCTEFields
                                                where joinField.AxisType == allField.AxisType
                                                    && allField.QryFieldKey == joinField.QryFieldKey
                                                    && allField.QryBinId == joinField.QryBinId
                                                    && allField.QryCTEName != joinField.QryCTEName
                                                orderby allField.QryCTEName, joinField.QryCTEName
                                                select new
                                                {
                                                    QryCTEName = allField.QryCTEName,
                                                    QryCTEAliasName = allField.QryCTEAliasName,
                                                    QryFieldName = allField.QryFieldName,
                                                    JoinQryCTEName = joinField.QryCTEName,
                                                    JoinQryCTEAliasName = joinField.QryCTEAliasName,
                                                    JoinQryFieldName = joinField.QryFieldName,
                                                    JoinFields = string.Format("{0}.{1} = {2}.{3} ", allField.QryCTEAliasName,
                                                        allField.QryFieldName, joinField.QryCTEAliasName, joinField.QryFieldName)
                                                };

                        // Groups the column pairs by pair of composites and ANDs their conditions,
                        // so two shared dimensions between A and B give one join on "a.x = b.x and
                        // a.y = b.y".
                        var lstJoinedColNames = from colPair in lstCTEColumnPairs
                                                group colPair by new
                                                { 
                                                    colPair.QryCTEName,
                                                    colPair.QryCTEAliasName,
                                                    colPair.JoinQryCTEName,
                                                    colPair.JoinQryCTEAliasName
                                                }
                                                into groupCTEGrp
                                                orderby groupCTEGrp.Key.QryCTEName
                                                select new
                                                {
                                                    QryCTEName = groupCTEGrp.Key.QryCTEName,
                                                    JoinQryCTEName = groupCTEGrp.Key.JoinQryCTEName,
                                                    QryCTEAliasName = groupCTEGrp.Key.QryCTEAliasName,
                                                    JoinQryCTEAliasName = groupCTEGrp.Key.JoinQryCTEAliasName,
                                                    QryJoinFields = groupCTEGrp.Select(x => x.JoinFields).Aggregate((current, next) => current + " and " + next)
                                                };

                        // Uses the same chaining and skipping as the composite stage, but with
                        // full outer joins, so rows found in only one composite are kept with
                        // nulls on the other side.
                        foreach (var c in lstJoinedColNames)
                        {
                            if (lstFullOuterJoinedCTETables.Contains(c.QryCTEName) && lstFullOuterJoinedCTETables.Contains(c.JoinQryCTEName))
                            {
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(finalTableNameString))
                                {
                                    finalTableNameString += string.Format("{0} {1} ", c.QryCTEName, c.QryCTEAliasName);
                                    lstFullOuterJoinedCTETables.Add(c.QryCTEName);
                                }
                                finalTableNameString += string.Format("full outer join {0} {1} on {2}",
                                    c.JoinQryCTEName, c.JoinQryCTEAliasName, c.QryJoinFields);

                                lstFullOuterJoinedCTETables.Add(c.JoinQryCTEName);
                            }
                        }

                        // Dimension columns with their fact table and bin; matching columns from
                        // different fact tables are merged below into one output column.
                        var lstFinalCTEDimCols = lstAxes.Where(vuDet => vuDet.AxisType != 'F' && vuDet.AxisType != 'M')
                            .Select(vuDet => new
                            {
                                vuDet.MetaDataId,
                                QryBinId = vuDet.MetaDataBin != null ? vuDet.MetaDataBin.Id : 0,
                                vuDet.QrySqlFactTableName,
                                vuDet.QryFieldName,
                                vuDet.QryDisplayText
                            })
                            .Distinct();

                        // For each dimension present under two fact tables with the same
                        // MetaDataId and bin, COALESCE takes the value from whichever side of the
                        // full outer join is not null. Only dimension columns that appear under at
                        // least two fact tables produce an output column here.
                        var lstFinalCTECrossJoins = from allField in lstFinalCTEDimCols
                                                    from joinField in lstFinalCTEDimCols
                                                    where allField.MetaDataId == joinField.MetaDataId
                                                          && allField.QrySqlFactTableName != joinField.QrySqlFactTableName
                                                          && allField.QryBinId == joinField.QryBinId
                                                    orderby allField.MetaDataId
                                                    select new
                                                    {
                                                        QryDisplayText = allField.QryDisplayText,
                                                        SelectCol = string.Format("COALESCE({0},{1})", allField.QryFieldName, joinField.QryFieldName)
                                                    };

                        // The select list is rebuilt from scratch: the COALESCE dimension columns,
                        // deduplicated by display text, followed by the measures' raw-field
                        // columns collected earlier.
                        selectColString = "";

                        foreach (var col in lstFinalCTECrossJoins)
                        {
                            if (!selectColString.Contains("[" + col.QryDisplayText + "]"))
                            {
                                selectColString = selectColString + HelperDAL.SuffixComma(selectColString) +
                                  string.Format("{0} as [{1}]", col.SelectCol, col.QryDisplayText);
                            }
                        }

                        selectColStringRaw = selectColString;
                        selectColStringRaw = selectColStringRaw + HelperDAL.SuffixComma(selectColStringRaw) +
                            otherMetricColsStringRaw;

                        // Cleared so that no GROUP BY is written for the full outer join query.
                        selectColString = "";
                    }
                }
                else
                {
                    
                    // Runs at most once, since countCTE is 0 or 1 in this branch.
                    foreach (var cteTable in lstFinalCTETables)
                    {
                        finalTableNameString += string.Format("{0} {1}",
                                    cteTable.QryCTEName,
                                    cteTable.QryCTEAliasName);
                    }
                }

                // In the single-composite and cross-join cases, the dimension list becomes the
                // GROUP BY clause of the outer query; an empty list writes no clause.
                selectColString = !string.IsNullOrEmpty(selectColString) ? "group by " + selectColString : "";

                // Appends the outer SELECT after the WITH list, completing the batch.
                strSql += string.Format(" Select {0} from {1} {2}", selectColStringRaw, finalTableNameString, selectColString);

                Database db = DatabaseFactory.CreateDatabase();
                DbCommand dbDimCommand = db.GetSqlStringCommand(strSql);

                // The SQL is logged before execution, so the text is recorded even when the query
                // fails.
                TracerHelper.Instance.Log(string.Format("RunVU Id: {0}; SQL: {1}", ddtoVisualUnitDef.Id, strSql));

                // The stopwatch spans only ExecuteDataSet, so DbTimeInMillisecs excludes the time
                // spent building the SQL.
                Stopwatch stpWatch = new Stopwatch();
                stpWatch.Start();
                dsVisualUnit = db.ExecuteDataSet(dbDimCommand);
                stpWatch.Stop();

                TracerHelper.Instance.Log(string.Format("RunVU Id: {0}; Time: {1}", ddtoVisualUnitDef.Id, stpWatch.ElapsedMilliseconds));

                // DimensionValues and TotalRows are returned as initialised above, null and 0; the
                // rows themselves are in VisualUnitData.
                return new DDTO_RunVisualUnitResult()
                {
                    DimensionValues = dictDimensions,
                    TotalRows = totalRows,
                    VisualUnitData = dsVisualUnit,
                    ViewerType = viewerType,
                    DbTimeInMillisecs = stpWatch.ElapsedMilliseconds
                };
            }
            catch (Exception exc)
            {
                // strSql is declared outside the try, so the message carries whatever SQL was
                // built before the failure. It is empty when the failure came before the first
                // CTE.
                string msg = string.Format("[Error] RunVU Id: {0}; SQL: {1}", ddtoVisualUnitDef.Id, strSql);
                TracerHelper.Instance.Log(msg);
                // The wrapper, which holds the message and the original exception as its inner
                // exception, goes only to ErrorHandler.
                ApplicationException newExc = new ApplicationException(msg, exc);
                ErrorHandler.Instance.AppHandleError(newExc);
                // The bare throw rethrows the original exception with its stack trace, not the
                // ApplicationException built above.
                throw;
            }
        }

		#endregion
	}
}
