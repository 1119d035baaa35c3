/*
 * Data access for rubrics in the Rubric table, their ranges in RubricDetail, and the rubric chosen
 * for a visual unit's metadata in VisualUnitDetail. The class keeps no state: each method opens
 * the default database, binds its arguments as parameters and runs one statement. Lookups return a
 * DataSet, inserts return the new identity read through HelperDAL.ScopeIdentitySql(), and deletes
 * and updates return the affected row count. Enum values are stored as their member names, so the
 * enum-keyed lookups only match rows written that way.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.Utilities;
using ValtaTo.DataTransferObjects;

namespace ValtaTo.DataLayer
{
	public class RubricDAL
	{
		/// <summary>
		/// Looks a rubric up by Id. With no match the DataSet holds a table with no rows.
		/// </summary>
		public DataSet GetRubricInfo(int rubricId)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"SELECT * FROM Rubric
							WHERE Id = @Id ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@Id", DbType.Int32, rubricId);
			return database.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Returns every range row of one rubric in whatever order the database yields them, since
		/// no ORDER BY is given.
		/// </summary>
		public DataSet GetRubricDetail(int rubricId)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"SELECT * FROM RubricDetail
							WHERE RubricId = @RubricId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@RubricId", DbType.Int32, rubricId);
			return database.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Matches on metadata and aggregate function, the latter sent as the enum member's name
		/// through ToString() rather than its numeric value. Several rows can come back.
		/// </summary>
		public DataSet GetRubricInfo(int metaDataId, Helper.HLAggregateFunction aggregateFunction)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"SELECT * FROM Rubric
							WHERE MetaDataId = @MetaDataId 
							AND AggregateFunction = @AggregateFunction ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);
			database.AddInParameter(dbCommand, "@AggregateFunction", DbType.String, aggregateFunction.ToString());
			return database.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Same lookup keyed by data type instead of metadata, with both enums compared by name,
		/// the form in which AddNewRubric writes them.
		/// </summary>
		public DataSet GetRubricInfo(Helper.HLDataType dataType, Helper.HLAggregateFunction aggregateFunction)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"SELECT * FROM Rubric
							WHERE DataType = @DataType 
							AND AggregateFunction = @AggregateFunction ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@DataType", DbType.String, dataType.ToString());
			database.AddInParameter(dbCommand, "@AggregateFunction", DbType.String, aggregateFunction.ToString());
			return database.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// Both timestamps take DateTime.Now, the server's local time, read separately so they can
		/// differ by a tick. The rubric object is not given the new Id; only the return value
		/// carries it.
		/// </summary>
		public int AddNewRubric(DTO_Rubric rubric)
		{
			int newId = -1;
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"INSERT INTO Rubric (Name, UserId, MetaDataId, DataType, AggregateFunction, CreatedOn, LastUpdatedOn) 
							VALUES (@Name, @UserId, @MetaDataId, @DataType, @AggregateFunction, @CreatedOn, @LastUpdatedOn); " + HelperDAL.ScopeIdentitySql();

			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@Name", DbType.String, rubric.Name);
			database.AddInParameter(dbCommand, "@UserId", DbType.Int32, rubric.UserId);
			database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, rubric.MetaDataId);
			database.AddInParameter(dbCommand, "@DataType", DbType.String, rubric.DataType.ToString());
			database.AddInParameter(dbCommand, "@AggregateFunction", DbType.String, rubric.AggregateFunction.ToString());
			database.AddInParameter(dbCommand, "@CreatedOn", DbType.DateTime, DateTime.Now);
			database.AddInParameter(dbCommand, "@LastUpdatedOn", DbType.DateTime, DateTime.Now);
			
			newId = (int)database.ExecuteScalar(dbCommand);

			return newId;
		}

		/// <summary>
		/// Deletes the Rubric row only; its RubricDetail ranges are removed through
		/// DeleteRubricRanges.
		/// </summary>
		public int DeleteRubric(int rubricId)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"DELETE FROM Rubric 
							WHERE Id = @Id ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@Id", DbType.Int32, rubricId);
			return database.ExecuteNonQuery(dbCommand);
		}

		/// <summary>
		/// Removes all ranges of a rubric at once and returns the count, 0 for a rubric without
		/// ranges.
		/// </summary>
		public int DeleteRubricRanges(int rubricId)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"DELETE FROM RubricDetail 
							WHERE RubricId = @RubricId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@RubricId", DbType.Int32, rubricId);
			return database.ExecuteNonQuery(dbCommand);
		}

		/// <summary>
		/// RangeType is bound as Int32 and both bounds as DbType.Single, a 32-bit float. Returns
		/// the new range's identity.
		/// </summary>
		public int AddNewRubricRange(DTO_RubricDetail rubricRange)
		{
			int newId = -1;
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"INSERT INTO RubricDetail (RubricId, RangeName, RangeType, Condition, LowValue, HighValue) 
							VALUES (@RubricId, @RangeName, @RangeType, @Condition, @LowValue, @HighValue); " + HelperDAL.ScopeIdentitySql();

			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@RubricId", DbType.Int32, rubricRange.RubricId);
			database.AddInParameter(dbCommand, "@RangeName", DbType.String, rubricRange.RangeName);
			database.AddInParameter(dbCommand, "@RangeType", DbType.Int32, rubricRange.RangeType);
			database.AddInParameter(dbCommand, "@Condition", DbType.String, rubricRange.Condition);
			database.AddInParameter(dbCommand, "@LowValue", DbType.Single, rubricRange.LowValue);
			database.AddInParameter(dbCommand, "@HighValue", DbType.Single, rubricRange.HighValue);
			
			newId = (int)database.ExecuteScalar(dbCommand);

			return newId;
		}

		/// <summary>
		/// Sets the rubric on the existing VisualUnitDetail rows for one visual unit and metadata.
		/// No row is inserted when none matches, and the return value is then 0.
		/// </summary>
		public int UpdateVisualUnitRubric(int visualUnitId, int metaDataId, int rubricId)
		{
			Database database = DatabaseFactory.CreateDatabase();
			
			string strSQL = @"UPDATE VisualUnitDetail SET 
							RubricId = @RubricId 
							WHERE VisualUnitId = @VisualUnitId 
							AND MetaDataId = @MetaDataId ";
			
			DbCommand dbCommand = database.GetSqlStringCommand(strSQL);
			database.AddInParameter(dbCommand, "@RubricId", DbType.Int32, rubricId);
			database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
			database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);
			
			return database.ExecuteNonQuery(dbCommand);
		}
	}
}
