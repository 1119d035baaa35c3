/*
 * Reads and writes rows of the Target table, and links targets to visual units through the
 * VisualUnitDetail and UserVisualUnitTarget tables. Each method opens its own Database from
 * DatabaseFactory.CreateDatabase, binds its values as parameters, and runs one command. No state
 * is shared between calls, so the methods can be called in any order. FillTarget is the only
 * method that builds on another: it turns the DataSet from GetTargetInfo into a DTO_Target.
 */
namespace ValtaTo.DataLayer
{
    using System;
    using System.Data;
    using System.Data.Common;
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using ValtaTo.DataLayer;
    using ValtaTo.DataTransferObjects;
    using ValtaTo.Utilities;

    /// <summary>
    /// Holds no fields, so an instance is only a handle for calling the methods.
    /// </summary>
    public class TargetDAL
    {

        public DataSet GetTargetInfo(int targetId)
        {
            // With no name given, the factory builds the database that the Enterprise Library
            // configuration marks as the default.
            Database database = DatabaseFactory.CreateDatabase();

            string sqlCommand = @"SELECT * FROM Target
							WHERE Id = @Id ";

            DbCommand dbCommand = database.GetSqlStringCommand(sqlCommand);

            // The id is passed as a typed Int32 parameter rather than being pasted into the SQL
            // text.
            database.AddInParameter(dbCommand, "@Id", DbType.Int32, targetId);

            return database.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Always returns an object, never null. When GetTargetInfo finds no row, the caller gets a
        /// fresh DTO_Target whose properties were never assigned, so callers cannot use a null
        /// check to detect a missing target.
        /// </summary>
        public DTO_Target FillTarget(int targetId)
        {
            DTO_Target target = new DTO_Target();

            TargetDAL targetDAL = new TargetDAL();

            DataSet targetDataSet = targetDAL.GetTargetInfo(targetId);

            // The fields are read only when at least one row came back. For example, an id with no
            // row gives a count of 0, and the whole block is skipped.
            if (Helper.GetDataSetRowCount(targetDataSet) > 0)
            {
                target.Id = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(targetDataSet, "Id"));
                // The stored TargetType column is turned back into the Helper.TargetType enum;
                // InsertTarget writes that enum as an int.
                target.TargetType = Helper.EnumParse<Helper.TargetType>(Helper.GetDataSetFieldValue(targetDataSet, "TargetType"));
                target.TargetValue = Helper.ConvertToFloat(Helper.GetDataSetFieldValue(targetDataSet, "TargetValue"));
                target.CreatedOn = Helper.ConvertToDateTime(Helper.GetDataSetFieldValue(targetDataSet, "CreatedOn"));
                target.LastUpdatedOn = Helper.ConvertToDateTime(Helper.GetDataSetFieldValue(targetDataSet, "LastUpdatedOn"));
            }

            return target;
        }

        public int InsertTarget(DTO_Target target)
        {
            Database database = DatabaseFactory.CreateDatabase();

            // The INSERT and the SQL from HelperDAL.ScopeIdentitySql go to the server as one
            // batch. ExecuteScalar then returns the first column of the first result row, and that
            // value is cast to int and returned.
            string sqlCommand = @"INSERT INTO Target (TargetType, TargetValue, CreatedOn, LastUpdatedOn) 
							VALUES (@TargetType, @TargetValue, @CreatedOn, @LastUpdatedOn); " + DataLayer.HelperDAL.ScopeIdentitySql();

            DbCommand dbCommand = database.GetSqlStringCommand(sqlCommand);

            database.AddInParameter(dbCommand, "@TargetType", DbType.Int32, (int)target.TargetType);
            database.AddInParameter(dbCommand, "@TargetValue", DbType.Single, target.TargetValue);
            // Both timestamps come from the local clock at the moment of the call, so any
            // CreatedOn or LastUpdatedOn already set on the DTO is ignored.
            database.AddInParameter(dbCommand, "@CreatedOn", DbType.DateTime, DateTime.Now);
            database.AddInParameter(dbCommand, "@LastUpdatedOn", DbType.DateTime, DateTime.Now);

            return (int)database.ExecuteScalar(dbCommand);
        }

        public int UpdateTarget(DTO_Target target)
        {
            Database database = DatabaseFactory.CreateDatabase();

            // Only TargetType and TargetValue are changed; CreatedOn and LastUpdatedOn keep their
            // stored values.
            string sqlCommand = @"UPDATE Target SET 
							TargetType = @TargetType, 
							TargetValue = @TargetValue
							WHERE Id = @Id ";

            DbCommand dbCommand = database.GetSqlStringCommand(sqlCommand);

            database.AddInParameter(dbCommand, "@TargetType", DbType.Int32, target.TargetType);
            database.AddInParameter(dbCommand, "@TargetValue", DbType.Single, target.TargetValue);
            database.AddInParameter(dbCommand, "@Id", DbType.Int32, target.Id);

            // Returns the number of rows affected. For example, an Id with no matching row gives 0
            // and raises no error.
            return database.ExecuteNonQuery(dbCommand);
        }

        public int DeleteTarget(int targetId)
        {
            Database database = DatabaseFactory.CreateDatabase();

            string sqlCommand = @"DELETE FROM Target 
							WHERE Id = @Id ";

            DbCommand dbCommand = database.GetSqlStringCommand(sqlCommand);

            database.AddInParameter(dbCommand, "@Id", DbType.Int32, targetId);

            // Returns the number of rows deleted, which is 0 when no target has that id.
            return database.ExecuteNonQuery(dbCommand);
        }


        public DataSet GetUserVisualUnitTargetInfo(int userId, int visualUnitId)
        {
            Database database = DatabaseFactory.CreateDatabase();

            // Filters only on user and visual unit, so the result can hold one row for each
            // MetaDataId and AggregateFunction pair.
            string sqlCommand = @"SELECT * FROM UserVisualUnitTarget 
							WHERE UserId = @UserId 
							AND VisualUnitId = @VisualUnitId ";

            DbCommand dbCommand = database.GetSqlStringCommand(sqlCommand);

            database.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);

            return database.ExecuteDataSet(dbCommand);
        }

        /// <summary>
        /// Changes the default target on every VisualUnitDetail row that matches all three keys,
        /// and returns how many rows that was.
        /// </summary>
        public int UpdateVisualUnitTarget(int visualUnitId, int metaDataId, string aggregateFunction, int targetId)
        {
            Database database = DatabaseFactory.CreateDatabase();

            string sqlCommand = @"UPDATE VisualUnitDetail SET 
							DefaultTargetId = @DefaultTargetId 
							WHERE VisualUnitId = @VisualUnitId 
							AND MetaDataId = @MetaDataId 
							AND AggregateFunction = @AggregateFunction";

            DbCommand dbCommand = database.GetSqlStringCommand(sqlCommand);

            database.AddInParameter(dbCommand, "@DefaultTargetId", DbType.Int32, targetId);
            database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
            database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);
            database.AddInParameter(dbCommand, "@AggregateFunction", DbType.String, aggregateFunction);

            return database.ExecuteNonQuery(dbCommand);
        }

        public int InsertUserVisualUnitTarget(DTO_UserVisualUnitTarget dtoUserVUTarget)
        {
            Database database = DatabaseFactory.CreateDatabase();

            // Inserts without first checking for an existing row with the same user, visual unit,
            // metadata and function. Whether to insert or to call UpdateUserVisualUnitTarget is
            // therefore left to the caller.
            string sqlCommand = @"INSERT INTO UserVisualUnitTarget (UserId, VisualUnitId, MetaDataId, AggregateFunction, TargetId) 
							VALUES (@UserId, @VisualUnitId, @MetaDataId, @AggregateFunction, @TargetId); " + DataLayer.HelperDAL.ScopeIdentitySql();

            DbCommand dbCommand = database.GetSqlStringCommand(sqlCommand);

            database.AddInParameter(dbCommand, "@UserId", DbType.Int32, dtoUserVUTarget.UserId);
            database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, dtoUserVUTarget.VisualUnitId);
            database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, dtoUserVUTarget.MetaDataId);
            database.AddInParameter(dbCommand, "@AggregateFunction", DbType.String, dtoUserVUTarget.AggregateFunction);
            database.AddInParameter(dbCommand, "@TargetId", DbType.Int32, dtoUserVUTarget.TargetId);

            return (int)database.ExecuteScalar(dbCommand);
        }

        public int UpdateUserVisualUnitTarget(int userId, int visualUnitId, int metaDataId, string aggregateFunction, int targetId)
        {
            Database database = DatabaseFactory.CreateDatabase();

            // A row is changed only when all four key values match. A result of 0 means this user
            // has no stored target for that combination.
            string sqlCommand = @"UPDATE UserVisualUnitTarget SET 
							TargetId = @TargetId 
							WHERE UserId = @UserId 
							AND VisualUnitId = @VisualUnitId 
							AND MetaDataId = @MetaDataId 
							AND AggregateFunction = @AggregateFunction";

            DbCommand dbCommand = database.GetSqlStringCommand(sqlCommand);

            database.AddInParameter(dbCommand, "@TargetId", DbType.Int32, targetId);
            database.AddInParameter(dbCommand, "@UserId", DbType.Int32, userId);
            database.AddInParameter(dbCommand, "@VisualUnitId", DbType.Int32, visualUnitId);
            database.AddInParameter(dbCommand, "@MetaDataId", DbType.Int32, metaDataId);
            database.AddInParameter(dbCommand, "@AggregateFunction", DbType.String, aggregateFunction);

            return database.ExecuteNonQuery(dbCommand);
        }

    }
}
